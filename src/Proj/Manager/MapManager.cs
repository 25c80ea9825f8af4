/*
 * Loads, caches, looks up and saves per-level XML entries for the current game chapter. MapOperate
 * holds one XmlDocument per instance and tags it with the chapter id it was loaded for, so a
 * chapter switch in DataManager makes the next check reload the file. MapManager and AnswerManager
 * are lazy singletons that supply only the root element name and the read and save paths, so map
 * and answer data are cached separately. Level entries are matched by a "level" attribute built
 * from the game name, chapter and level index. Saving keeps entries ordered by their numeric level
 * suffix.
 */
using System;
using System.Xml;
using UnityEngine;
using Game.Base;
using Game.Proj.Data;

namespace Game.Proj.Manager
{
    /// <summary>
    /// Subclasses must set m_RootNode in their init override and supply file paths; the base paths
    /// are empty.
    /// </summary>
    public class MapOperate
    {
        /// <summary>
        /// Chapter id string of the tree held in m_mapXmlTree, empty until the first successful
        /// load.
        /// </summary>
        protected string m_lastLoadMapId;
        protected string m_RootNode;
        protected XmlDocument m_mapXmlTree;
        protected virtual void init()
        {
            Debug.Log("MapManager init()......");
            m_lastLoadMapId = "";
            // An existing tree is kept rather than replaced.
            if (m_mapXmlTree == null)
            {
                m_mapXmlTree = new XmlDocument();
            }
            Debug.Log("");
        }

        /// <summary>
        /// Triggers a reload when needed, then returns the entry for the current level, or null
        /// when nothing is loaded or no entry matches.
        /// </summary>
        public XmlElement GetLevelMapInfo()
        {
            if (CheckMapLoad() && m_mapXmlTree.HasChildNodes)
            {
                return FindMapInfo();
            }
            return null;
        }

        /// <summary>
        /// Reloads when the tree is empty or was loaded for another chapter, and returns true only
        /// when the tree matches the current chapter. If the load fails, the old id stays, so the
        /// result is false; e.g. tree for "103", current chapter 104, empty file text gives false.
        /// </summary>
        public bool CheckMapLoad()
        {
            GameChapter curChapter = DataManager.GetInstance().currentGameChapter;
            string cid = "";
            cid += curChapter.chapterId.ToString();
            if (m_mapXmlTree.HasChildNodes == false || m_lastLoadMapId.Equals(cid) == false)
            {
                if (LoadMap())
                {
                    m_lastLoadMapId = cid;
                }
            }
            if (m_lastLoadMapId.Equals(cid))
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// Linear scan of the root's direct children; the first element whose "level" attribute
        /// equals GetCurrentLevelMapName exactly is returned. The root element named m_RootNode
        /// must exist, because SelectSingleNode returns null otherwise.
        /// </summary>
        public XmlElement FindMapInfo()
        {
            if (m_mapXmlTree.HasChildNodes == false) return null;
            string levelName = GetCurrentLevelMapName();
            XmlNodeList xln = m_mapXmlTree.SelectSingleNode(m_RootNode).ChildNodes;
            for (int i = 0; i < xln.Count; i++)
            {
                XmlElement xe = xln[i] as XmlElement;
                if (xe == null) continue;
                XmlAttribute mapId = xe.GetAttributeNode("level");
                if (mapId != null)
                {
                    string valL = mapId.InnerText;
                    if (levelName.Equals(valL))
                    {
                        return xe;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// On empty text the tree is left as it was; LoadXml replaces its whole contents and throws
        /// XmlException on malformed text.
        /// </summary>
        public bool LoadMap()
        {
            string path = this.GetFilePath();
            GameInfomation gameInfo = DataManager.GetInstance().currentGameInfomation;
            string txt = ResManager.GetInstance().LoadTxt(path, gameInfo.GetBunndleName());
            if (txt.Length > 0)
            {
                m_mapXmlTree.LoadXml(txt);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Puts xmlInfo among the root's children in order of the number after the last underscore
        /// in each "level" attribute: an entry with the same number is replaced, otherwise it goes
        /// before the first larger one, else at the end. E.g. existing _1, _2, _4 with current
        /// level 3 inserts before _4.
        /// </summary>
        public void SaveMap(XmlElement xmlInfo)
        {
            // An empty tree means nothing was loaded or created, so nothing is saved.
            if (!m_mapXmlTree.HasChildNodes)
                return;
            int curlv = DataManager.GetInstance().currentLevelIndex;
            string levelName = GetCurrentLevelMapName();
            XmlNode xn = m_mapXmlTree.SelectSingleNode(m_RootNode);
            XmlNodeList xln = xn.ChildNodes;
            bool bfind = false;
            for (int i = 0; i < xln.Count; i++)
            {
                XmlElement xe = xln[i] as XmlElement;
                if (xe == null) continue;
                XmlAttribute mapId = xe.GetAttributeNode("level");
                if (mapId != null)
                {
                    string valL = mapId.InnerText;
                    int index = valL.LastIndexOf('_');
                    // Values without an underscore, or starting with one, are skipped; int.Parse
                    // throws on a non-numeric suffix.
                    if (index > 0)
                    {
                        int levelSN = int.Parse(valL.Substring(index+1, valL.Length-index-1));
                        if (levelSN == curlv)
                        {
                            // xmlInfo must be created by m_mapXmlTree, for example through the
                            // document from GetXmlDocument, or ReplaceChild and InsertBefore
                            // throw.
                            xn.ReplaceChild(xmlInfo, xe);
                            bfind = true;
                            break;
                        }
                        else if (levelSN > curlv)
                        {
                            xn.InsertBefore(xmlInfo, xe);
                            bfind = true;
                            break;
                        }
                    }
                }
            }
            if (bfind == false)
            {
                xn.AppendChild(xmlInfo);
            }
            // The whole tree is written to the subclass's save path, not the path it was read
            // from.
            m_mapXmlTree.Save(this.GetSaveFilePath());
        }

        /// <summary>
        /// Hands out the cached tree, or, when it can't be loaded for the current chapter, a new
        /// document with only a declaration and an empty root element, which then becomes the
        /// cached tree.
        /// </summary>
        public void GetXmlDocument(out XmlDocument xmlDocument)
        {
            if (CheckMapLoad() == false)
            {
                XmlDocument xDoc = new XmlDocument();
                XmlDeclaration decl = xDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement root = xDoc.DocumentElement;
                // DocumentElement is null on a fresh document, so the declaration is appended as
                // the first node.
                xDoc.InsertBefore(decl, root);
                XmlElement mapText = xDoc.CreateElement(m_RootNode);
                xDoc.AppendChild(mapText);
                // m_lastLoadMapId is not updated, so the next CheckMapLoad tries to load again and
                // may replace this tree.
                m_mapXmlTree = xDoc;
            }
            xmlDocument = m_mapXmlTree;
        }
        /// <summary>
        /// Builds the "level" key: game id 10201, chapter 103, level 5 gives "oneline3-level_5";
        /// only the last two digits of the chapter id are used.
        /// </summary>
        public string GetCurrentLevelMapName()
        {
            GameInfomation gameInfo = DataManager.GetInstance().currentGameInfomation;
            GameChapter chapter = DataManager.GetInstance().currentGameChapter;
            int lv = DataManager.GetInstance().currentLevelIndex;
            string levelName = "";
            GetGameName(gameInfo.gameId, out levelName);
            levelName += (chapter.chapterId % 100).ToString();
            levelName += "-level_";
            levelName += lv.ToString();
            return levelName;
        }
        /// <summary>
        /// Ids without a case fall back to their decimal form, e.g. 99 gives "99".
        /// </summary>
        public void GetGameName(int gameId, out string name)
        {
            name = "";
            switch (gameId)
            {
                case 10106:name = "numline";break;
                case 10201: name = "oneline"; break; //一笔画
                case 10202: name = "rtpingtu"; break; //圆形拼图
                case 10203: name = "sixpingtu"; break; //六角拼图
                case 10204: name = "onecnnt"; break; //一连通
                case 10205: name = "removexx"; break; //消消乐
                case 10206: name = "qiqiaob"; break; //七巧板
                case 10207: name = "cengdie"; break; //层叠
                case 10208: name = "pipe"; break; //pipe管道
                case 10209: name = "huarong"; break; //华容道
                case 10210: name = "linedot"; break; //连线点花式1
                case 10211: name = "pipemove"; break; //连线点花式2 可移动
                case 10212: name = "fkpintu"; break; //方块拼图3
                default:
                    break;
            }
            if(name.Length<=0)
                name = string.Format("{0}", gameId);
        }

        /// <summary>
        /// One-character code: 0 to 9 map to digits and 10 to 26 to "A" to "Q"; any other value
        /// gives "0".
        /// </summary>
        public void GetPosToStr(int pos, out string posStr)
        {
            posStr = "0";
            switch (pos)
            {
                case 0: posStr = "0"; break;
                case 1: posStr = "1"; break;
                case 2: posStr = "2"; break;
                case 3: posStr = "3"; break;
                case 4: posStr = "4"; break;
                case 5: posStr = "5"; break;
                case 6: posStr = "6"; break;
                case 7: posStr = "7"; break;
                case 8: posStr = "8"; break;
                case 9: posStr = "9"; break;
                case 10: posStr = "A"; break;
                case 11: posStr = "B"; break;
                case 12: posStr = "C"; break;
                case 13: posStr = "D"; break;
                case 14: posStr = "E"; break;
                case 15: posStr = "F"; break;
                case 16: posStr = "G"; break;
                case 17: posStr = "H"; break;
                case 18: posStr = "I"; break;
                case 19: posStr = "J"; break;
                case 20: posStr = "K"; break;
                case 21: posStr = "L"; break;
                case 22: posStr = "M"; break;
                case 23: posStr = "N"; break;
                case 24: posStr = "O"; break;
                case 25: posStr = "P"; break;
                case 26: posStr = "Q"; break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Inverse of GetPosToStr; an unrecognised string gives 0, the same as "0".
        /// </summary>
        public void GetStrToPos(string posStr, out int pos)
        {
            pos = 0;
            switch (posStr)
            {
                case "0": pos=0; break;
                case "1": pos = 1; break;
                case "2": pos = 2; break;
                case "3": pos = 3; break;
                case "4": pos = 4; break;
                case "5": pos = 5; break;
                case "6": pos = 6; break;
                case "7": pos = 7; break;
                case "8": pos = 8; break;
                case "9": pos = 9; break;
                case "A": pos = 10; break;
                case "B": pos = 11; break;
                case "C": pos = 12; break;
                case "D": pos = 13; break;
                case "E": pos = 14; break;
                case "F": pos = 15; break;
                case "G": pos = 16; break;
                case "H": pos = 17; break;
                case "I": pos = 18; break;
                case "J": pos = 19; break;
                case "K": pos = 20; break;
                case "L": pos = 21; break;
                case "M": pos = 22; break;
                case "N": pos = 23; break;
                case "O": pos = 24; break;
                case "P": pos = 25; break;
                case "Q": pos = 26; break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Overridden by subclasses; the base returns an empty path.
        /// </summary>
        protected virtual string GetFilePath()
        {
            return "";
        }

        protected virtual string GetSaveFilePath()
        {
            return "";
        }
    }
    /// <summary>
    /// Lazily created singleton for map data under a "maps" root; init runs once on first access.
    /// </summary>
    public class MapManager : MapOperate
    {
        private static MapManager _instance;
        public static MapManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new MapManager();
                _instance.init();
            }
            return _instance;
        }
        protected override void init()
        {
            base.init();
            m_RootNode = "maps";
        }
        protected override string GetFilePath()
        {
            GameInfomation gameInfo = DataManager.GetInstance().currentGameInfomation;
            GameChapter chapter = DataManager.GetInstance().currentGameChapter;
            // E.g. game 10201, chapter 103 reads "G10201/Map/c3_mapInfo.xml" through ResManager.
            return string.Format("G{0}/Map/c{1}_mapInfo.xml", gameInfo.gameId, chapter.chapterId % 100);
        }
        protected override string GetSaveFilePath()
        {
            GameInfomation gameInfo = DataManager.GetInstance().currentGameInfomation;
            GameChapter chapter = DataManager.GetInstance().currentGameChapter;
            // Save path inside the project's Assets folder, with the game id used twice, e.g.
            // "Assets/C_Game/G10201/Res/G10201/Map/c3_mapInfo.xml".
            return string.Format("Assets/C_Game/G{0}/Res/G{1}/Map/c{2}_mapInfo.xml", gameInfo.gameId, gameInfo.gameId, chapter.chapterId % 100);
        }
    }
    /// <summary>
    /// Lazily created singleton for answer data under an "AnswerInfo" root, cached apart from the
    /// map data.
    /// </summary>
    public class AnswerManager : MapOperate
    {
        private static AnswerManager _instance;
        public static AnswerManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new AnswerManager();
                _instance.init();
            }
            return _instance;
        }
        protected override void init()
        {
            base.init();
            m_RootNode = "AnswerInfo";
        }
        protected override string GetFilePath()
        {
            GameInfomation gameInfo = DataManager.GetInstance().currentGameInfomation;
            GameChapter chapter = DataManager.GetInstance().currentGameChapter;
            // Same naming as the map file, with "_keyinfo" in place of "_mapInfo".
            return string.Format("G{0}/Map/c{1}_keyinfo.xml", gameInfo.gameId, chapter.chapterId % 100);
        }
        protected override string GetSaveFilePath()
        {
            GameInfomation gameInfo = DataManager.GetInstance().currentGameInfomation;
            GameChapter chapter = DataManager.GetInstance().currentGameChapter;
            return string.Format("Assets/C_Game/G{0}/Res/G{1}/Map/c{2}_keyinfo.xml", gameInfo.gameId, gameInfo.gameId, chapter.chapterId % 100);
        }
    }
}
