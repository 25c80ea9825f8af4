/*
 * Loads localized text entries from XML resources into two dictionaries and hands out copies of
 * them by key. On Awake, the surviving singleton instance persists across scenes. It then loads
 * the Default table, followed by the table named after the system language. Lookups check the
 * local table first, then the default one. Failing both, they fall back to a fresh placeholder
 * entry, so callers always receive a non-null copy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using System.Collections.Generic;

namespace Game.Base
{
	public class LanguageInfo : Singleton<LanguageInfo> {
    public string m_pathDir = "Language/";
	private Dictionary<string , LanguageParam> defalutLanguageInfo;
	private Dictionary<string , LanguageParam> localLanguageInfo;
	

	protected override void Awake() {
		base.Awake();
		// The base Awake sets the static isDestory flag; a duplicate instance is destroyed there
		// and skips creating and loading the tables.
		if (!isDestory) {
			DontDestroyOnLoad(this);
			
			if (defalutLanguageInfo == null ){
				defalutLanguageInfo = new Dictionary<string, LanguageParam>();
			}
			
			if (localLanguageInfo == null){
				localLanguageInfo = new Dictionary<string, LanguageParam>();
			}

			loadMultiLanguageInfo();
			
		}
	}
	
	private void loadMultiLanguageInfo(){
		loadLanguageInfoFromXml(m_pathDir + "Default" , defalutLanguageInfo);
		
		string country = System.Globalization.RegionInfo.CurrentRegion.Name;
		SystemLanguage language = Application.systemLanguage;
		
		loadLocalLanguageInfo(language);
	}
	
	public void loadLocalLanguageInfo(SystemLanguage language){
		// Generic Chinese is mapped so that it loads Language/ChineseSimplified instead of
		// Language/Chinese.
		if (language == SystemLanguage.Chinese)		
			language = SystemLanguage.ChineseSimplified;
		
		string pathstr = m_pathDir;
		pathstr += language.ToString();
		
		loadLanguageInfoFromXml(pathstr , localLanguageInfo);
	}
	
	/// <summary>
	/// The result is a shallow copy, so reassigning its fields leaves the cached entry unchanged; a
	/// missing key yields the constructor's placeholder value.
	/// </summary>
	public LanguageParam getInfo(string keyInfo){
		LanguageParam lp;
		
		localLanguageInfo.TryGetValue(keyInfo , out lp);
		
		if (lp == null)
		{
			defalutLanguageInfo.TryGetValue(keyInfo , out lp);
		}
		
		if (lp == null){
			lp = new LanguageParam();
		}
		
		return lp.CopySelf();
	}
	
	private void loadLanguageInfoFromXml(string path, Dictionary<string , LanguageParam> dicInfo){
		XmlDocument xmlDoc = null;
		TextAsset dataTextAsset = Resources.Load<TextAsset>(path);
		if (dataTextAsset)
		{
			xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(dataTextAsset.text);
			
			if (xmlDoc != null)				
			{
				// The table is cleared only after the resource loads, so a missing asset keeps
				// whatever entries were already there.
				dicInfo.Clear();
				var roots = xmlDoc.SelectSingleNode("TextInfo").ChildNodes;
				for (var i = 0; i < roots.Count; i++)
				{
					var element = roots[i] as XmlElement;
					if (element == null)
						continue;
					LanguageParam lp = new LanguageParam();
					
					XmlAttribute attr = element.GetAttributeNode("key");
									
					if (attr != null)			
						lp.key = attr.InnerText;
					
					attr = element.GetAttributeNode("value");
									
					if (attr != null)			
						lp.value = attr.InnerText;
											
					attr = element.GetAttributeNode("fontname");
									
					if (attr != null)			
						lp.fontName = attr.InnerText;

					
					attr = element.GetAttributeNode("fontsize");
									
					if (attr != null)			
						lp.fontSize = int.Parse(attr.InnerText);
					
					// Dictionary.Add throws on a duplicate key, and elements without a key
					// attribute share the key set by the LanguageParam constructor.
					dicInfo.Add(lp.key , lp);
				}
			}
		}
	}

    /// <summary>
    /// 是否是中文
    /// </summary>
    /// <returns></returns>
	public bool IsChina()
    {
        SystemLanguage theLanguage = GetLanguage();

        if (theLanguage == SystemLanguage.ChineseSimplified
            || theLanguage == SystemLanguage.ChineseTraditional
            || theLanguage == SystemLanguage.Chinese)
        {
            return true;
        }
        return false;
    }

    SystemLanguage GetLanguage()
    {
        return Application.systemLanguage;
    }

	public void SetText(Text text, string key){
		LanguageParam lp = getInfo (key);

		if (lp != null) {
			text.text = lp.value;
			// A size of zero means the entry gave none, so the Text keeps its own size.
			if (lp.fontSize > 0)
			{
				text.fontSize = lp.fontSize;
			}
		}
	}
}

}
