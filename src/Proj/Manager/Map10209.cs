/*
 * Sets up this puzzle's board. Awake registers eight piece prefabs and a 6_6 board prefab, and
 * builds a table from piece type to a one-character id. LoadMap loads the board, reads the current
 * level's "map" attribute and decodes it into pieces on the HRBoard. Requests to reset, save, save
 * answers and hint are passed to the HRBoard found among the children, and each does nothing when
 * no HRBoard is found.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Proj.Game;
using System.Xml;

namespace Game.Proj.Manager
{
    public class Map10209 : MapBoard
    {
        /// <summary>
        /// A null MapHelper.instance gives null. An instance of another type throws
        /// InvalidCastException.
        /// </summary>
        public static Map10209 Mapinstance()
        {
            return (Map10209)MapHelper.instance;
        }
        public Dictionary<GridType10209, string> m_typeToSimpleMapId;
        /// <summary>
        /// This static counter is shared by all instances and keeps counting across destroys. It is
        /// used only in the log lines.
        /// </summary>
        private static int index = 0;
        protected override void Awake()
        {
            base.Awake();

            index ++;
            Debug.Log("Map10209 Awake:" + index.ToString());

            prefabHeaderPath = "G10209/Prefabs/";            
            // Each Awake creates a new dictionary, replacing any earlier one, before the prefabs
            // are registered.
            m_prefabeDic = new Dictionary<string, GameObject>();
            LoadPrefab("10209_1", "G10209/Prefabs/HRTwoRow.prefab");
            LoadPrefab("10209_2", "G10209/Prefabs/HRThreeRow.prefab");
            LoadPrefab("10209_3", "G10209/Prefabs/HRTwoCol.prefab");
            LoadPrefab("10209_4", "G10209/Prefabs/HRThreeCol.prefab");
            LoadPrefab("10209_5", "G10209/Prefabs/HRRunRow.prefab");
            LoadPrefab("10209_6", "G10209/Prefabs/HRRunCol.prefab");
            LoadPrefab("10209_7", "G10209/Prefabs/HRFourRow.prefab");
            LoadPrefab("10209_8", "G10209/Prefabs/HRFourCol.prefab");

            LoadPrefab("6_6", "G10209/Prefabs/BoardHRunGo6_6.prefab");

            // Each id here matches the suffix of the prefab key for the same shape. For example,
            // HRTwoRow maps to "1", and "10209_1" loads HRTwoRow.prefab.
            m_typeToSimpleMapId = new Dictionary<GridType10209, string>();
            m_typeToSimpleMapId.Add(GridType10209.HRTwoRow, "1");
            m_typeToSimpleMapId.Add(GridType10209.HRThreeRow, "2");
            m_typeToSimpleMapId.Add(GridType10209.HRTwoCol, "3");
            m_typeToSimpleMapId.Add(GridType10209.HRThreeCol, "4");
            m_typeToSimpleMapId.Add(GridType10209.HRRunRow, "5");
            m_typeToSimpleMapId.Add(GridType10209.HRRunCol, "6");
            m_typeToSimpleMapId.Add(GridType10209.HRFourRow, "7");
            m_typeToSimpleMapId.Add(GridType10209.HRFourCol, "8");
        }

        protected override void OnDestroy()
        {
            Debug.Log("Map10209 OnDestroy:" + index.ToString());
            base.OnDestroy();
        }

        public override void LoadMap()
        {
            Debug.Log("Map10209 loadMap()......");
            LoadEdit(Mapinstance(), "");
            GameObject boardObj;
            LoadBoard("BoardHR", out boardObj);
            XmlElement levelMapInfo = MapManager.GetInstance().GetLevelMapInfo();
            HRBoard hrBoard = boardObj.GetComponent<HRBoard>();
            // If the level has no map info, or the board has no HRBoard, no pieces are created. A
            // missing "map" attribute gives an empty string from GetAttribute, which also leaves
            // the board empty.
            if (levelMapInfo != null && hrBoard != null)
            {
                string mapInfo = levelMapInfo.GetAttribute("map");
                if (mapInfo.Length > 0)
                {
                    UpZipMap(mapInfo, hrBoard, 0);
                }
            }            
        }

        public override void ResetMap()
        {
            HRBoard hrBoard = GetComponentInChildren<HRBoard>();
            if (hrBoard)
            {
                hrBoard.ResetMe();
            }
        }

        public override void SaveMap()
        {
            Debug.Log("Map10209 saveMap()......");
            string mapInfo = "";
            HRBoard hrBoard = GetComponentInChildren<HRBoard>();
            if (hrBoard)
            {
                // Nothing is saved when there is no HRBoard child. Otherwise the encoded board is
                // saved under m_boardMapName.
                hrBoard.GetMapInfo(out mapInfo);
                base.SaveMapCommon(mapInfo, m_boardMapName);
            }
        }

        public override void SaveAnswer()
        {
            Debug.Log("Map10209 SaveAnswer()......");
            string answerInfo = "";
            HRBoard hrBoard = GetComponentInChildren<HRBoard>();
            if (hrBoard)
            {
                hrBoard.GetAnswerInfo(out answerInfo);
            }
        }

        public override void HintAnswer()
        {
            Debug.Log("Map10209 HintAnswer()......");
            HRBoard hrBoard = GetComponentInChildren<HRBoard>();
            if (hrBoard)
            {
                hrBoard.HintAnswer(false);
            }
        }        

        /// <summary>
        /// Each piece takes three characters: type, column and row, each converted by GetStrToPos.
        /// For example, a six-character string creates two pieces. The length must be a multiple of
        /// 3, because a leftover one or two characters makes Substring throw
        /// ArgumentOutOfRangeException. addY is not read.
        /// </summary>
        private void UpZipMap(string mapInfo, HRBoard hrBoard, int addY)
        {
            string tmpInfo = mapInfo;            
            int type;
            int col, row;
            int len = 3;
            while (tmpInfo.Length > 0)
            {
                MapManager.GetInstance().GetStrToPos(tmpInfo.Substring(0, 1), out type);
                MapManager.GetInstance().GetStrToPos(tmpInfo.Substring(1, 1), out col);
                MapManager.GetInstance().GetStrToPos(tmpInfo.Substring(2, 1), out row);
                hrBoard.CreateHRGrid(type, col, row, false);
                // Drops the three characters just used. The loop ends when the string is empty.
                tmpInfo = tmpInfo.Substring(len, tmpInfo.Length - len);
            }
        }
    }    
}
