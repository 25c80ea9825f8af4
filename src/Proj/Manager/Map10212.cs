/*
 * Drives one board level: Awake registers the board prefab and fills the sprite list, then LoadMap
 * builds the board and feeds it the current level XML. SaveMap and SaveAnswer both read the
 * board's state string, split it across attributes of a new map element, and pass that element to
 * MapManager or AnswerManager. Only SaveMap reloads the board afterwards. Pieces get their sprites
 * through GetSprite on the instance that Mapinstance returns.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Game.Base;
using UnityEngine;
using Game.Proj.Game;

namespace Game.Proj.Manager {
public class Map10212 : MapBoard
{
    public List<Sprite> m_fkSprites;
    private Dictionary<string, string> m_boardPrefabes;

    /// <summary>
    /// The cast throws InvalidCastException if the active MapHelper instance is another map type,
    /// and returns null if there is no instance.
    /// </summary>
    public static Map10212 Mapinstance() {
        return (Map10212)MapHelper.instance;
    }

    protected override void Awake() {
        base.Awake();
        prefabHeaderPath = "G10212/Prefabs/";
        m_prefabeDic = new Dictionary<string, GameObject>();
        // LoadMap later stores this same key as boardPrefabeId.
        LoadPrefab("PingTuBoard", "G10212/Prefabs/BoardPingTu10212.prefab");

        // Sprites are filled only here, so GetSprite returns null until Awake has run.
        LoadSquareSprits();
    }

    public override void LoadMap()
    {
        Debug.Log("Map10212 loadMap()......");
        LoadEdit(Mapinstance(), "");
        DataManager.GetInstance().boardPrefabeId = "PingTuBoard";
        GameObject boardObj = null;
        LoadBoard("BoardPintTu", out boardObj);
        XmlElement levelInfo = MapManager.GetInstance().GetLevelMapInfo();
        // A missing level or a failed board load leaves the board empty and raises no error.
        if(levelInfo != null && boardObj != null) {
            boardObj.GetComponent<FKPingTuBoard>().LoadMap(levelInfo);
        }
    }

    public void ReloadMap() {
        LoadMap();
    }

    public override void ResetMap()
    {
        FKPingTuBoard boardObj = GetComponentInChildren<FKPingTuBoard>();
        if (boardObj)
        {
            boardObj.ResetMe();
        }
    }
    
    public override void SaveMap()
    {
        Debug.Log("Map10212 saveMap()......");
        string info = "";
        FKPingTuBoard boardObj = GetComponentInChildren<FKPingTuBoard>();
        if (boardObj)
        {
            boardObj.GetMapInfo(out info);
            // An empty state string skips both the save and the reload.
            if (info.Length > 0)
            {
                XmlDocument xmlDocument = null;
                XmlElement xmlElement;
                MapManager.GetInstance().GetXmlDocument(out xmlDocument);
                GetSimpleMapInfo(xmlDocument, info, out xmlElement);
                MapManager.GetInstance().SaveMap(xmlElement);
                // After saving, LoadMap rebuilds the board.
                LoadMap();
            }
        }
    }
    
    public override void SaveAnswer()
    {
        Debug.Log("Map10212 SaveAnswer()......");
        string info = "";
        
        FKPingTuBoard boardObj = GetComponentInChildren<FKPingTuBoard>();
        if (boardObj)
        {
            boardObj.GetMapInfo(out info);
            if (info.Length > 0)
            {
                XmlDocument xmlDocument = null;
                XmlElement xmlElement;
                AnswerManager.GetInstance().GetXmlDocument(out xmlDocument);
                GetSimpleMapInfo(xmlDocument, info, out xmlElement);
                // Unlike SaveMap, the board is not reloaded here, so it keeps its current state.
                AnswerManager.GetInstance().SaveMap(xmlElement);
            }
        }
    }
    
    public override void HintAnswer()
    {
        FKPingTuBoard boardObj = GetComponentInChildren<FKPingTuBoard>();
        if (boardObj)
        {
            // The board is reset first, so the hint always starts from the reset layout.
            boardObj.ResetMe();
            boardObj.HintAnswer();
        }
    }

    private void GetSimpleMapInfo(XmlDocument xmlDocument, string info, out XmlElement mapXmlInfo)
    { 
        // A null document gives a null element, which the callers still pass on to SaveMap.
        if(xmlDocument == null) {
             mapXmlInfo = null;
            return;
        }

        mapXmlInfo = xmlDocument.CreateElement("map");
        string subMapInfo = info;
        mapXmlInfo.SetAttribute("level", MapManager.GetInstance().GetCurrentLevelMapName());
        int subNodeCount = 0;
        // The state string is cut into 100-character chunks stored as c0, c1 and so on. For
        // example, 250 characters give c0 and c1 with 100 each and c2 with the last 50, while
        // exactly 100 characters give only c0.
        while (subMapInfo.Length > 0)
        {
            string content = "c" + subNodeCount.ToString();
            if (100 >= subMapInfo.Length)
            {
                mapXmlInfo.SetAttribute(content, subMapInfo);
                break;
            }
            mapXmlInfo.SetAttribute(content, subMapInfo.Substring(0, 100));
            subMapInfo = subMapInfo.Substring(100, subMapInfo.Length - 100);
            subNodeCount++;
        }
        
    }

    public void LoadSquareSprits() {
        if(m_fkSprites == null) {
            m_fkSprites = new List<Sprite>();
        }
        m_fkSprites.Clear();

        Data.GameInfomation currentInfo = DataManager.GetInstance().currentGameInfomation;
        string path = "g10212";
        // In asset-bundle mode the path is a bundle name; otherwise it is an asset folder path.
        if(!ApplicationManager.instance.loadFromAb) {
            path = "Assets/C_Game/G10212/Res/G10212/Texture/";
        }
        // This loads f1.png through f10.png and skips any file that fails to load. Later sprites
        // then shift down, so index i no longer matches file f(i+1).
        for(int i = 1; i < 11; ++i) {
            string spriteName = string.Format("f{0}.png", i);
            Sprite tempSprite = ResManager.GetInstance().LoadRes<Sprite>(spriteName, path, 0);
            if(tempSprite) {
                m_fkSprites.Add(tempSprite);
            }
        }
    }

    public Sprite GetSprite(int index) {
        if (m_fkSprites == null) return null;
        // An index out of range, including a negative one, returns null instead of throwing.
        if(index >= 0 && index < m_fkSprites.Count) {
            return m_fkSprites[index];
        }
        return null;
    }
    
}
}
