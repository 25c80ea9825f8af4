/*
 * Persistent startup component that, on Awake, applies its inspector frame-rate and log settings,
 * then initialises DataManager with the path and coin fields before asking the optional gameSelect
 * to set its game info.
 */
using UnityEngine;
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Game;

namespace Game.Proj.Manager
{
    public class ApplicationManager : Singleton<ApplicationManager>
    {
        /// <summary>
        /// 临时标记，记录读游戏的哪个目录
        /// </summary>
        public string m_gameTypePath; //选择加载哪个目录游戏 的路径相对路径：   
        public string m_gameDetailInfoPath;
        public int addCoint = 0;
        public bool loadEdit = false;
        public bool debugLog = false;//测试开关：日志的开启与关闭
        public int frameRate = 20; //帧频
        public bool loadFromAb = true; //资源开关：true从资源加载，false:从本地加载
        public GameSelect gameSelect;
        protected override void Awake()
        {
            base.Awake();
            if (isDestory)
                return;


            // Kept across scene loads so these global settings are applied only by the surviving
            // instance.
            DontDestroyOnLoad(this);
            Application.targetFrameRate = frameRate;
            Debug.unityLogger.logEnabled = debugLog;
            DataManager.GetInstance().init(m_gameTypePath, m_gameDetailInfoPath, addCoint);

            if (gameSelect != null)
                gameSelect.SetGameInfo();
        }

     }
}
