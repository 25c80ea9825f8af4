/*
 * On Start, fills the assigned Text from the language table by key, applying any size and font the
 * entry supplies.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Base
{	
	public class TextSetting : MonoBehaviour {	
		public string keyLanguage;
		public Text textComponent;	
		
	void Start () {
		if ( textComponent != null && keyLanguage.Length > 0 )	
		{
			LanguageParam lp = LanguageInfo.instance.getInfo( keyLanguage );
			if (lp.value.Length > 0)			
				textComponent.text = lp.value;
		
			if (lp.fontSize > 0)
			{
				textComponent.fontSize = lp.fontSize;
			}
		
			//字体未设置则使用默认字体
			if (lp.fontName.Length > 0)			
			{
				// Fonts are loaded from Resources/Font by name; if none is found, the current font
				// stays.
				Font font = Resources.Load<Font>("Font/" + lp.fontName);
				
				if (font != null)				
				{
					textComponent.font = font;
				}
			}
		}
	}
	}
}
