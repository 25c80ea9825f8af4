/*
 * Declares native entry points for an internally linked library and gives the game static
 * wrappers: key-value storage goes to Unity PlayerPrefs, and CallPlantform, which the ad and share
 * code call with a message type and two values, writes two debug log lines here. The singleton
 * survives scene loads, sends "init" when it is the kept instance and "quit" when that instance is
 * destroyed.
 */
using System.Runtime.InteropServices;
using UnityEngine;

namespace Game.Base
{
    public class PlantformHelper : Singleton<PlantformHelper>
    {
        [DllImport("__Internal")]
        internal static extern string GetWritablePath();
        [DllImport("__Internal")]
        internal static extern void MessageInfo(string messageType, string messageValue0, string messageValue1);
        [DllImport("__Internal")]
        internal static extern bool HasKeyIOS(string key);
        [DllImport("__Internal")]
        internal static extern int GetIntIOS(string key, int defaultValue);
        [DllImport("__Internal")]
        internal static extern void SetIntIOS(string key, int value);

        protected override void Awake()
        {
            base.Awake();
            if (!isDestory)
            {
                DontDestroyOnLoad(this);
                CallPlantform("init", "", "");
            }
        }
        // Use this for initialization
        void Start()
        {

        }
        protected override void OnDestroy()
        {
            // Same check as Awake, so quit is sent only by an instance that sent init.
            if (!isDestory)
            {
                CallPlantform("quit", "", "");
            }
            base.OnDestroy();
        }
        /// <summary>
        /// Returns the writable path from the native GetWritablePath entry point, so it needs that
        /// native code linked into the build.
        /// </summary>
        public static string GetDocumentPath()
        {
            return GetWritablePath();
        }
        public static void CallPlantform(string messageType, string messageValue0, string messageValue1)
        {
            Debug.Log("CallPlantform....Unity...... begin");
            Debug.Log("CallPlantform....Unity........ end");
        }
        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(key, defaultValue);
        }
        public static void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(key, value);
        }
    }
}
