/*
 * Sets up and drives the editor map for the 10210 dot-line board. Awake registers the dot-header
 * and board-line prefabs by key and builds a grid-type-to-digit table. LoadMap loads the board,
 * reads the level's "map" attribute and rebuilds its dot lines through UpZipMap. Reset, save,
 * answer-save and hint each find the DotPtoPBoard among the children and delegate to it, doing
 * nothing when no board is present.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Game.Base;
using Game.Proj.Game;

namespace Game.Proj.Manager
{
    public class Map10210 : MapBoard
    {
        /// <summary>
        /// Maps each of the nine DotHeader grid types to the digit string of its header number, for
        /// example DotHeader4 to "4".
        /// </summary>
        public Dictionary<GridType10210, string> m_typeToSimpleMapId;
        /// <summary>
        /// Casts the shared MapHelper singleton to this class, so it throws InvalidCastException
        /// while a different map type is active.
        /// </summary>
        public static Map10210 Mapinstance()
        {
            return (Map10210)Singleton<MapHelper>.instance;
        }
        protected override void Awake()
        {
            base.Awake();
            prefabHeaderPath = "G10210/Prefabs/";
            // Keys "10210_1" to "10210_9" name the dot-header prefabs, and "5_5" to "8_8" name the
            // square board-line prefabs for sizes 5 through 8.
            m_prefabeDic = new Dictionary<string, GameObject>();
            LoadPrefab("10210_1", "G10210/Prefabs/DotHeader1.prefab");
            LoadPrefab("10210_2", "G10210/Prefabs/DotHeader2.prefab");
            LoadPrefab("10210_3", "G10210/Prefabs/DotHeader3.prefab");
            LoadPrefab("10210_4", "G10210/Prefabs/DotHeader4.prefab");
            LoadPrefab("10210_5", "G10210/Prefabs/DotHeader5.prefab");
            LoadPrefab("10210_6", "G10210/Prefabs/DotHeader6.prefab");
            LoadPrefab("10210_7", "G10210/Prefabs/DotHeader7.prefab");
            LoadPrefab("10210_8", "G10210/Prefabs/DotHeader8.prefab");
            LoadPrefab("10210_9", "G10210/Prefabs/DotHeader9.prefab");
            LoadPrefab("5_5", "G10210/Prefabs/BoardDotLine5_5.prefab");
            LoadPrefab("6_6", "G10210/Prefabs/BoardDotLine6_6.prefab");
            LoadPrefab("7_7", "G10210/Prefabs/BoardDotLine7_7.prefab");
            LoadPrefab("8_8", "G10210/Prefabs/BoardDotLine8_8.prefab");
            m_typeToSimpleMapId = new Dictionary<GridType10210, string>();
            m_typeToSimpleMapId.Add(GridType10210.DotHeader1, "1");
            m_typeToSimpleMapId.Add(GridType10210.DotHeader2, "2");
            m_typeToSimpleMapId.Add(GridType10210.DotHeader3, "3");
            m_typeToSimpleMapId.Add(GridType10210.DotHeader4, "4");
            m_typeToSimpleMapId.Add(GridType10210.DotHeader5, "5");
            m_typeToSimpleMapId.Add(GridType10210.DotHeader6, "6");
            m_typeToSimpleMapId.Add(GridType10210.DotHeader7, "7");
            m_typeToSimpleMapId.Add(GridType10210.DotHeader8, "8");
            m_typeToSimpleMapId.Add(GridType10210.DotHeader9, "9");
        }
        public override void LoadMap()
        {
            Debug.Log("Map10210 loadMap()......");
            LoadEdit(Mapinstance(), "");
            GameObject boardObject = null;
            LoadBoard("BoardDotLines", out boardObject);
            XmlElement levelInfo = MapManager.GetInstance().GetLevelMapInfo();
            DotPtoPBoard board = boardObject.GetComponent<DotPtoPBoard>();
            // The map is replayed only when level info exists and the loaded board carries a
            // DotPtoPBoard component.
            if (levelInfo != null && board != null)
            {
                string mapInfo = levelInfo.GetAttribute("map");
                // An empty "map" attribute leaves the freshly loaded board without dot lines.
                if (mapInfo.Length > 0)
                {
                    UpZipMap(mapInfo, board, 0);
                }
            }
        }
        public override void ResetMap()
        {
            DotPtoPBoard board = GetComponentInChildren<DotPtoPBoard>();
            // Unity's object truth test treats a missing child board as false, which makes the
            // reset a no-op.
            if (board)
            {
                board.ResetMe();
            }
        }
        public override void SaveMap()
        {
            Debug.Log("Map10210 saveMap()......");
            string mapInfo = "";
            DotPtoPBoard board = GetComponentInChildren<DotPtoPBoard>();
            if (board)
            {
                board.GetMapInfo(out mapInfo);
                // The board's serialized layout is stored under the current board map name.
                SaveMapCommon(mapInfo, m_boardMapName);
            }
        }
        public override void SaveAnswer()
        {
            Debug.Log("Map10210 SaveAnswer()......");
            string answerInfo = "";
            DotPtoPBoard board = GetComponentInChildren<DotPtoPBoard>();
            if (board)
            {
                board.GetAnswerInfo(out answerInfo);
                SaveAnswerCommon(answerInfo);
            }
        }
        public override void HintAnswer()
        {
            Debug.Log("Map10210 HintAnswer()......");
            XmlElement answerElement = AnswerManager.GetInstance().GetLevelMapInfo();
            DotPtoPBoard board = GetComponentInChildren<DotPtoPBoard>();
            // Both the level's answer element and a board are needed; the answer string comes from
            // its "value" attribute.
            if (board && answerElement != null)
            {
                string answerInfo = answerElement.GetAttribute("value");
                board.HintAnswer(answerInfo);
            }
        }
        /// <summary>
        /// Decodes fixed three-character entries: a type digit, then x and y characters converted
        /// by GetStrToPos. For "2ab", typeId is 2 and x and y come from "a" and "b", giving
        /// CreateDotLine(2, x, y, false). A non-digit type character makes int.Parse throw, and a
        /// trailing partial entry makes Substring throw.
        /// </summary>
        private void UpZipMap(string mapInfo, DotPtoPBoard boardObj, int addY)
        {
            string rest = mapInfo;
            int typeId;
            int gridIndexX = 0;
            int gridIndexY = 0;
            int entryLength = 3;
            while (rest.Length > 0)
            {
                typeId = int.Parse(rest.Substring(0, 1));
                MapManager.GetInstance().GetStrToPos(rest.Substring(1, 1), out gridIndexX);
                MapManager.GetInstance().GetStrToPos(rest.Substring(2, 1), out gridIndexY);
                boardObj.CreateDotLine(typeId, gridIndexX, gridIndexY, false);
                // Drops the consumed entry, so the loop ends once the whole string has been read.
                rest = rest.Substring(entryLength, rest.Length - entryLength);
            }
        }
    }
}
