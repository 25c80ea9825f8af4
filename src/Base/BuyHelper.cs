/*
 * Sends in-app purchase requests to the native platform and records the buy-all unlock. BuyIap
 * turns a purchase type into a product key with GetBuyKey and hands it to PlantformHelper. The
 * unlock is stored as an int under the "skipall" key, and IsBuyAll reads that same key, so
 * GetBuyKey must keep returning one key per app. The unlock arrives through OpenBuyAll or through
 * the static buyCallBack that native code can register with SetBuyCallBack. Both paths store the
 * flag before broadcasting event 609.
 */
using UnityEngine;
using Game.Proj.Manager;
using Game.Proj.Data;

namespace Game.Base
{
    public class BuyHelper :Singleton<BuyHelper>
    {
        /// <summary>
        /// Signature that native code uses to report purchase events by name; buyCallBack below
        /// must match it.
        /// </summary>
        internal delegate void BuyCallBack(string eventName);

        /// <summary>
        /// "__Internal" binds to a function linked into the app itself rather than to a separate
        /// library; the delegate passed must point to a static method marked MonoPInvokeCallback.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "SetBuyCallBack")]
        internal static extern void SetBuyCallBack(BuyCallBack callback);
        protected override void Awake()
        {
            base.Awake();
            if (!isDestory)
            {
                DontDestroyOnLoad(this);
            }
        }
        void Start()
        {

        }

        public void BuyIap(string buykey, string buytype)
        {
            Debug.Log("BuyHelper buykey:" + buykey);
            PlantformHelper.CallPlantform("Buy", GetBuyKey(buykey), buytype);
        }

        /// <summary>
        /// Any type other than "skipall" yields "defaultbuy". For "skipall", app Math24 gives
        /// "soundmath24", think gives "hardfliphintopen", and any other app gives its enum name
        /// followed by "buyall".
        /// </summary>
        string GetBuyKey(string type)
        {
            string key = type;
            string buyId = "defaultbuy";

            switch (type)
            {
                case "skipall"://所有皮肤
                {
                        if (DataManager.GetInstance().currentAppInfo.appId == AppType.Math24)
                        {
                            buyId = "soundmath24";
                        }
                        else if (DataManager.GetInstance().currentAppInfo.appId == AppType.think)
                        {
                            buyId = "hardfliphintopen";
                        }
                        else {
                            buyId = DataManager.GetInstance().currentAppInfo.appId.ToString() + "buyall";

                        }
                        break;
                }
                case "noad"://没广告
                {
                        buyId = "defaultbuy";
                        break;
                }
                case "sponsor"://赞助
                {
                        buyId = "defaultbuy";
                        break;
                }
                default:
                    break;
            }

            return buyId;
        }

        public void RestoreBuy()
        {
            Debug.Log("BuyHelper RestoreBuy......");
            PlantformHelper.CallPlantform("user", "RestoreBuy","");
        }
        /// <summary>
        /// True only when the stored value under this app's buy-all key is above zero; 0 is passed
        /// as the fallback value.
        /// </summary>
        public bool IsBuyAll()
        {
            return PlantformHelper.GetInt(GetBuyKey("skipall"),0) > 0;
        }

        public void OpenBuyAll(string message)
        {
            Debug.Log("BuyHelper OpenBuyAll:" + message );
            PlantformHelper.SetInt(GetBuyKey("skipall"), 1);
            EventCenter.Broadcast(609);
        }


        /// <summary>
        /// Static so that native code can call it. It reaches the singleton through instance, and
        /// if instance is null the event is dropped, not queued. Only the name "OpenBuyAll" has any
        /// effect.
        /// </summary>
        [AOT.MonoPInvokeCallback(typeof(BuyCallBack))]
        public static void buyCallBack(string eventName)
        {
            Debug.Log("BuyHelper buyCallBack:" + eventName );

            if(eventName == "OpenBuyAll")
            {
                if(BuyHelper.instance!=null){
                    PlantformHelper.SetInt(BuyHelper.instance.GetBuyKey("skipall"), 1);
                    EventCenter.Broadcast(609);
                }
            }
        }

    }
}
