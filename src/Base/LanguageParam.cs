/*
 * Holds one localized entry; the defaults mark an undefined value, and a font size of zero means
 * unset.
 */
namespace Game.Base
{
	public class LanguageParam
	{
		public string key;
		public string value;
        public string fontName;
		public int fontSize;
		
		public LanguageParam(){
			key = "";
			value = "未定义";
            fontName = "";
			fontSize = 0;
		}
		//浅拷贝
		public LanguageParam CopySelf(){
			return (LanguageParam)MemberwiseClone();
		}		
	}
}
