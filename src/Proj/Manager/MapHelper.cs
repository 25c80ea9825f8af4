/*
 * Serves as the base singleton for map managers. It offers virtual hooks for loading, resetting,
 * saving, hinting, undoing, state and operations, which only log unless a subclass overrides them.
 * The two common save helpers build an XML element in the owning manager's document, tag it with
 * the current level map name, and pass it on to MapManager or AnswerManager for storage.
 */
using System.Xml;
using UnityEngine;
using Game.Base;

namespace Game.Proj.Manager
{
    // 地图公共类基础
    public class MapHelper : Singleton<MapHelper>
    {
        protected string prefabHeaderPath;

        //加载地图
        public virtual void LoadMap()
        {
            Debug.Log("MapHelper loadMap()......");
        }
        //重置地图
        public virtual void ResetMap()
        {
            Debug.Log("MapHelper ResetMap()......");
        }
        //加载地图
        public virtual void LoadMap(XmlElement mapInfo)
        {
            Debug.Log("MapHelper loadMap(XmlElement mapInfo)......");
        }
        //保存地图
        public virtual void SaveMap()
        {
            Debug.Log("MapHelper saveMap()......");
        }
        //保存答案
        public virtual void SaveAnswer()
        {
            Debug.Log("MapHelper SaveAnswer()......");
        }
        //回放提示答案
        public virtual void HintAnswer()
        {
            Debug.Log("MapHelper HintAnswer()......");
        }
        //回退
        public virtual void UndoMap()
        {
            Debug.Log("MapHelper UndoMap()......");
        }
        public virtual void GameState(int gameState)
        {
            Debug.Log("MapHelper ChangeColor()......");
        }

        //操作
        public virtual void DoOperate(int doId)
        {
        }

        //保存公用接口
        public virtual void SaveMapCommon(string mapInfo, string sceneName)
        {
            Debug.Log("MapHelper saveMap()......");
            // The element is created from MapManager's own XmlDocument because an XmlElement
            // belongs to the document that created it. The "scene" attribute written here is the
            // value MapBoard.LoadBoard later reads to choose a board prefab.
            XmlElement xmlMap;
            XmlDocument xmlDocument;
            MapManager.GetInstance().GetXmlDocument(out xmlDocument);
            xmlMap = xmlDocument.CreateElement("map");
            xmlMap.SetAttribute("level", MapManager.GetInstance().GetCurrentLevelMapName());
            xmlMap.SetAttribute("map", mapInfo);
            xmlMap.SetAttribute("scene", sceneName);
            // 加入数据
            MapManager.GetInstance().SaveMap(xmlMap);
        }

        //保存公用接口
        public virtual void SaveAnswerCommon(string mapInfo)
        {
            // The answer element goes into AnswerManager's document, but its level name still
            // comes from MapManager, so a map and its answer share the same level key.
            XmlElement xmlMap;
            XmlDocument xmlDocument;
            AnswerManager.GetInstance().GetXmlDocument(out xmlDocument);
            xmlMap = xmlDocument.CreateElement("Answer");
            xmlMap.SetAttribute("level", MapManager.GetInstance().GetCurrentLevelMapName());
            xmlMap.SetAttribute("value", mapInfo);
            // 加入数据
            AnswerManager.GetInstance().SaveMap(xmlMap);
        }
    }
}
