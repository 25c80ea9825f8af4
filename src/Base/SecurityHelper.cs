/*
 * Marks a string as encoded by prefixing '!' and XORs every even-indexed character with a fixed
 * key table. Decoding strips the prefix and applies the same XOR, which undoes it. IsEncryed looks
 * only at the first character, so the prefix is the sole marker, and input already starting with
 * '!' is refused.
 */
using UnityEngine;

namespace Game.Base
{
    /// <summary>
    /// 队伍Guid 加密解密处理类.
    /// </summary>
    public class SecurityHelper  
	{
		private static int m_JumpCount = 2;
		
		public static bool EncrypCode(string pstrsIn, out string pstrsOut){
			pstrsOut = "";
			if (pstrsIn.Length <= 0)
			{
				return  false;
			}
			if (IsEncryed(pstrsIn[0]))
			{
				return false;
			}
			
			pstrsOut += "!";
			int[] arrInOperate = {1, 2, 3, 4, 5, 6};
			
			char[] arrIns= pstrsIn.ToCharArray();
			for (int i = 0; i < arrIns.Length; i++)
			{
				// With m_JumpCount 2, only even indices change; for "AB", 'A' XOR 1 gives '@', so
				// the output is "!@B".
				if (i % m_JumpCount == 0)
				{
					arrIns[i] = (char)(arrIns[i] ^ arrInOperate[i % 6]);
				}
			}
			pstrsOut += new string(arrIns);
			Debug.Log("SecurityHelper EncrypCode " + pstrsIn.Length);
			Debug.Log("SecurityHelper EncrypCode " + pstrsOut.Length);
			return true;
		}
		
		public static bool DecrypCode(string pstrsIn, out string pstrsOut){
			pstrsOut = "";
			// Inputs shorter than two characters return false with an empty output; unprefixed
			// input passes through unchanged and also returns false.
			if (pstrsIn.Length < 2)
			{
				return false;
			}
			bool isEncry = false;

			if (IsEncryed(pstrsIn[0])){
				
				int[] arrInOperate = {1, 2, 3, 4, 5, 6};
				char[] arrIns= pstrsIn.Substring(1, pstrsIn.Length - 1).ToCharArray();
				
				for (int i = 0; i < arrIns.Length; i++){
					if (i % m_JumpCount == 0){
						arrIns[i] = (char)(arrIns[i] ^ arrInOperate[i % 6]);
					}
				}
				
				pstrsOut += new string(arrIns);
				
				isEncry = true;
			}else
			 {
				pstrsOut = pstrsIn;
			} 
			Debug.Log("SecurityHelper DecrypCode " + pstrsIn.Length);
			Debug.Log("SecurityHelper DecrypCode " + pstrsOut.Length);
			return isEncry;
		}
		

		public static bool IsEncryed(char firstChar)
		{
			if (firstChar == '!')
			{
				Debug.Log("CCSecurity::isEncryed true...");
				return true;
			}
			Debug.Log("CCSecurity::isEncryed false...");
			return false;
		}
	}
   
}
