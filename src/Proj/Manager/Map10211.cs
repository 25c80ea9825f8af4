/*
 * Builds the board for the 10211 map. Awake registers piece and board prefabs under string keys
 * and fills a table from piece type to a one-character id. LoadMap loads the board object, reads
 * the level's "map" attribute and rebuilds the pieces through UpZipMap and
 * MovePipeBoard.CreateMovePipe. ResetMap, SaveMap and HintAnswer find the MovePipeBoard among this
 * object's children and hand the work to it, doing nothing when none exists.
 */
using Game.Base;
using Game.Proj.Game;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Game.Proj.Manager {
    public class Map10211 : MapBoard
    {
        /// <summary>
        /// The cast throws InvalidCastException when the MapHelper singleton is not a Map10211, and
        /// returns null when the singleton is null.
        /// </summary>
        public static Map10211 Mapinstance()
        {
            return (Map10211)Singleton<MapHelper>.instance;
        }

        /// <summary>
        /// Ids run "1" to "9" and then "A" and "B", so each of the eleven piece types fits in one
        /// character.
        /// </summary>
        public Dictionary<GridType10211, string> m_typeToSimpleMapId;

        protected override void Awake()
        {
            base.Awake();

            //路径 
            this.prefabHeaderPath = "G10211/Prefabs/";

            //这里要强制的初始化一次
            this.m_prefabeDic = new Dictionary<string, GameObject>();

            //格子
            this.LoadPrefab("10211_1", "G10211/Prefabs/PMSight.prefab");
            this.LoadPrefab("10211_2", "G10211/Prefabs/PMBend.prefab");
            this.LoadPrefab("10211_3", "G10211/Prefabs/PMHeard.prefab");
            this.LoadPrefab("10211_4", "G10211/Prefabs/PMBlock.prefab");
            this.LoadPrefab("10211_5", "G10211/Prefabs/PMEnd.prefab");

            this.LoadPrefab("10211_6", "G10211/Prefabs/PSSight.prefab");
            this.LoadPrefab("10211_7", "G10211/Prefabs/PSBend.prefab");
            this.LoadPrefab("10211_8", "G10211/Prefabs/RollBall.prefab");

            this.LoadPrefab("10211_9", "G10211/Prefabs/AnswerSight.prefab"); //解题
            this.LoadPrefab("10211_10", "G10211/Prefabs/AnswerBend.prefab"); //解题
            this.LoadPrefab("10211_11", "G10211/Prefabs/AnswerHeader.prefab");//解题

            //棋盘
            this.LoadPrefab("4_4", "G10211/Prefabs/BoardPipeMove4_4.prefab");
            this.LoadPrefab("5_5", "G10211/Prefabs/BoardPipeMove5_5.prefab");
            this.LoadPrefab("6_6", "G10211/Prefabs/BoardPipeMove6_6.prefab");
            this.LoadPrefab("7_7", "G10211/Prefabs/BoardPipeMove7_7.prefab");

            // A new dictionary is made on each Awake, so these Add calls cannot meet an existing
            // key; Add would throw on a duplicate type.
            this.m_typeToSimpleMapId = new Dictionary<GridType10211, string>();
            this.m_typeToSimpleMapId.Add(GridType10211.PMSight, "1");
            this.m_typeToSimpleMapId.Add(GridType10211.PMBend, "2");
            this.m_typeToSimpleMapId.Add(GridType10211.PMHeard, "3");
            this.m_typeToSimpleMapId.Add(GridType10211.PMBlock, "4");
            this.m_typeToSimpleMapId.Add(GridType10211.PMEnd, "5");

            this.m_typeToSimpleMapId.Add(GridType10211.PSSight, "6");
            this.m_typeToSimpleMapId.Add(GridType10211.PSBend, "7");
            this.m_typeToSimpleMapId.Add(GridType10211.RollBall, "8");
            this.m_typeToSimpleMapId.Add(GridType10211.AnswerSight, "9");
            this.m_typeToSimpleMapId.Add(GridType10211.AnswerBend, "A");
            this.m_typeToSimpleMapId.Add(GridType10211.AnswerHeader, "B");
        }

        public override void LoadMap()
        {
            Debug.Log(" loadMap()......");
            this.LoadEdit(Map10211.Mapinstance(),"");

            GameObject boardObj;
            this.LoadBoard("BoardPipeMove", out boardObj);

            XmlElement levelMapInfo = MapManager.GetInstance().GetLevelMapInfo();
            _ = DataManager.GetInstance().currentGameInfomation;

            MovePipeBoard boardScpt = boardObj.GetComponent<MovePipeBoard>();
            // Pieces are created only when both the level data and the MovePipeBoard component
            // exist; otherwise nothing is built from the level data.
            if (levelMapInfo != null && boardScpt != null)
            {
                string mapInfo = levelMapInfo.GetAttribute("map");
                // XmlElement.GetAttribute returns an empty string for a missing attribute, so this
                // check skips decoding when the level has no map.
                if (mapInfo.Length > 0)
                {
                    this.UpZipMap(mapInfo, boardScpt, 0);
                }
            }
        }

        public override void ResetMap()
        {
            MovePipeBoard moveBoard = this.GetComponentInChildren<MovePipeBoard>();
            // Unity's object check is false when no MovePipeBoard child exists or it was
            // destroyed, which makes the reset a no-op.
            if (moveBoard)
            {
                moveBoard.ResetMe();
            }
        }

        public override void SaveMap()
        {
            Debug.Log(" saveMap()......");

            // Content starts empty and is only filled and saved when a MovePipeBoard child is
            // found, under the name in m_boardMapName.
            string content = "";
            MovePipeBoard moveBoard = this.GetComponentInChildren<MovePipeBoard>();
            if (moveBoard)
            {
                moveBoard.GetMapInfo(out content);
                this.SaveMapCommon(content, m_boardMapName);
            }
        }

        public override void SaveAnswer()
        {
            Debug.Log("Map10211 SaveAnswer()......");
        }

        public override void HintAnswer()
        {
            Debug.Log("Map10204 HintAnswer()......");

            MovePipeBoard moveBoard = this.GetComponentInChildren<MovePipeBoard>();
            if (moveBoard)
            {
                moveBoard.HintAnswer();
            }
        }

        /// <summary>
        /// Each piece takes four characters: type, column, row and rotation, each decoded by
        /// GetStrToPos. "1223" gives one piece with type, column, row and rotation from '1', '2',
        /// '2' and '3'.
        /// </summary>
        private void UpZipMap(string mapInfo, MovePipeBoard boardObj, int addY)
        {
            string subInfo = mapInfo;
            int typeId = 0, gridIndexX = 0, gridIndexY = 0, rotateFactor = 0;
            // Each piece takes delta characters, so the loop consumes the string four characters
            // at a time.
            int delta = 4;

            // The length must be a multiple of four, because a shorter final chunk makes Substring
            // throw ArgumentOutOfRangeException. For "12231330" the loop creates two pieces, from
            // "1223" and then "1330".
            while (subInfo.Length > 0)
            {
                MapManager.GetInstance().GetStrToPos(subInfo.Substring(0, 1), out typeId);
                MapManager.GetInstance().GetStrToPos(subInfo.Substring(1, 1), out gridIndexX);
                MapManager.GetInstance().GetStrToPos(subInfo.Substring(2, 1), out gridIndexY);
                MapManager.GetInstance().GetStrToPos(subInfo.Substring(3, 1), out rotateFactor);
                boardObj.CreateMovePipe(typeId, gridIndexX, gridIndexY, rotateFactor, false);

                // Dropping the first four characters of a four-character remainder leaves an empty
                // string, which ends the loop.
                subInfo = subInfo.Substring(delta, subInfo.Length - delta);
            }
        }
    }
}
