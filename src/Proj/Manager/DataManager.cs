/*
 * Loads the game catalogue from two encrypted XML files, keeps the player's coin balance in
 * platform key-value storage, tracks the currently selected app, game, chapter and level, and
 * submits scores to platform leaderboards. init must run first. It builds gameTypeList and the
 * shared gameInfomations dictionary from the menu XML, where each type element registers its own
 * games. It then fills those entries with details from the second XML by gameid, obtains the
 * save-data singleton and seeds the coin balance. The hint and leaderboard methods rely on callers
 * having set currentGameInfomation, currentGameChapter and currentAppInfo beforehand, and buy-all
 * status bypasses coin checks.
 */
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;
using System.Xml;
using Game.Base;

namespace Game.Proj.Manager
{
    /// <summary>
    /// Single shared instance reached through GetInstance; the fields it holds act as the game-wide
    /// selection and catalogue state.
    /// </summary>
    public class DataManager
    {
        /// <summary>
        /// Created lazily by the first GetInstance call and kept for the rest of the run.
        /// </summary>
        private static DataManager _instance = null;

        //gameId,GameInfomation
        public Dictionary<int, Data.GameInfomation> gameInfomations;

        //平台类型
        public Data.GameSuperType currenGameSuperType;

        /// <summary>
        /// Filled from the root element of the menu XML; an existing object is reused and reloaded
        /// rather than replaced on each init.
        /// </summary>
        public Data.AppInfo currentAppInfo;

        //当前游戏
        public Data.GameInfomation currentGameInfomation;

        //当前游戏章节
        public Data.GameChapter currentGameChapter;

        //当前游戏关卡
        public int currentLevelIndex;

        public MapLoadType loadModel;

        /// <summary>
        /// Creates the instance on first use, so the first caller must still call init before any
        /// catalogue lookups return data.
        /// </summary>
        public static DataManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new DataManager();
            }
            return _instance;
        }

        /// <summary>
        /// Replaced by a new list on every catalogue load, so a list obtained before a reload keeps
        /// the old entries.
        /// </summary>
        public List<Data.GameSuperType> gameTypeList { get; private set; }

        /// <summary>
        /// The order matters: the detail file only updates games the menu file has already
        /// registered, and the coin seed runs after the catalogue is in place.
        /// </summary>
        public void init(string gameTypePath, string detailInfoPath, int coin = 0)
        {
            Debug.Log("DataManager init()......");
            LoadGameInfomations(gameTypePath, detailInfoPath);
            LoadGameSaveData();
            LoadGameConfig();
            Debug.Log("DataManager init()......end");
            Debug.Log(" ");
        }

        /// <summary>
        /// Called only for getCoin's side effect of writing the default balance of 30 when no
        /// "Coins" key exists yet; the returned value is discarded.
        /// </summary>
        void LoadGameConfig()
        {
            getCoin();
        }

        void LoadGameInfomations(string gameTypePath, string detailInfoPath)
        {
            // The same dictionary object is kept and cleared rather than replaced, so code holding
            // a reference to it sees the reload.
            if (gameInfomations == null)
            {
                gameInfomations = new Dictionary<int, Data.GameInfomation>();
            }
            gameInfomations.Clear();

            gameTypeList = new List<Data.GameSuperType>();

            // An empty bundle name makes ResManager read the file from Resources; a missing file
            // gives a null root and leaves the type list empty.
            XmlNode root = ResManager.GetInstance().LoadXml(gameTypePath, "StartMenu", "");
            if (root != null)
            {
                if (currentAppInfo == null)
                    currentAppInfo = new Data.AppInfo();
                currentAppInfo.loadInfoFromXml(root as XmlElement);
                XmlNodeList list = root.ChildNodes;
                for (int i = 0; i < list.Count; i++)
                {
                    // Comments, whitespace and text nodes among the children are skipped, so only
                    // element nodes become game types.
                    if (!(list[i] is XmlElement)) continue;
                    Data.GameSuperType item = new Data.GameSuperType();
                    // The dictionary is passed by ref so each game type can add its games to the
                    // shared catalogue while parsing.
                    item.loadInfoFromXml(list[i] as XmlElement, ref gameInfomations);
                    gameTypeList.Add(item);
                }
            }

            // Second pass: this file adds detail to the games already registered, matched by
            // gameid.
            root = ResManager.GetInstance().LoadXml(detailInfoPath, "GameInfos", "");
            if (root != null)
            {
                XmlNodeList list = root.ChildNodes;
                for (int i = 0; i < list.Count; i++)
                {
                    XmlElement node = list[i] as XmlElement;
                    if (node == null) continue;
                    XmlAttribute attr = node.GetAttributeNode("gameid");
                    if (attr != null)
                    {
                        // int.Parse throws on a non-numeric gameid, which aborts the rest of init.
                        int gameId = int.Parse(attr.InnerText);
                        // Detail elements for ids the menu file did not register are ignored, as
                        // are elements without a gameid attribute.
                        if (gameInfomations.ContainsKey(gameId))
                        {
                            gameInfomations[gameId].loadInfoFromXml(gameId, node);
                        }
                    }
                }
            }
        }


        void LoadGameSaveData()
        {
            Data.GameSaveDataManager.GetInstance();
        }

        /// <summary>
        /// Returns null for an unknown id, because TryGetValue leaves the out value at its default.
        /// </summary>
        public Data.GameInfomation getGameInfomationById(int gameId)
        {
            Data.GameInfomation info = null;
            gameInfomations.TryGetValue(gameId, out info);
            return info;
        }

        /// <summary>
        /// Formats passed levels over total levels, e.g. 3 passed of 10 gives "3/10"; an unknown id
        /// gives an empty string.
        /// </summary>
        public string getGamePassInfo(int gameId)
        {
            string result = "";
            Data.GameInfomation infomation = getGameInfomationById(gameId);
            if (infomation != null)
            {
                int curLevel = Data.GameSaveDataManager.GetInstance().getGamePassCnt(infomation);
                int allLevel = infomation.totalCnt;
                result = string.Format("{0}/{1}", curLevel, allLevel);
            }
            return result;
        }

        /// <summary>
        /// Sums across the listed games, e.g. games at 2/5 and 4/10 give "6/15"; unknown ids are
        /// skipped and an empty list gives "0/0".
        /// </summary>
        public string getGameListPassInfo(List<int> gameIdList)
        {
            int curLevel = 0;
            int allLevel = 0;
            for (int i = 0; i < gameIdList.Count; i++)
            {
                Data.GameInfomation infomation = getGameInfomationById(gameIdList[i]);
                if (infomation != null)
                {
                    curLevel += Data.GameSaveDataManager.GetInstance().getGamePassCnt(infomation);
                    allLevel += infomation.totalCnt;
                }
            }
            return string.Format("{0}/{1}", curLevel, allLevel);
        }

        /// <summary>
        /// Buy-all returns 999 without reading or writing storage; otherwise the stored balance is
        /// returned, and a first call with no key stores and returns 30.
        /// </summary>
        public int getCoin()
        {
            int coin = 0;
            // The instance is checked before IsBuyAll is called, so a missing BuyHelper falls
            // through to the stored balance.
            if (Singleton<BuyHelper>.instance && Singleton<BuyHelper>.instance.IsBuyAll())
                return 999;
            if (PlantformHelper.HasKey("Coins"))
            {
                coin = PlantformHelper.GetInt("Coins", 0);
            }
            else
            {
                coin = 30;
                PlantformHelper.SetInt("Coins", 30);
            }
            return coin;
        }

        public void addCoin(int add)
        {
            // The stored balance is read directly (30 when none is saved yet, as getCoin seeds
            // it), so buy-all's 999 never replaces it.
            int coin = PlantformHelper.GetInt("Coins", 30);
            // A negative add spends coins; the sum is stored as it is, with no lower bound.
            coin += add;
            PlantformHelper.SetInt("Coins", coin);
        }

        /// <summary>
        /// Buy-all always allows a hint; otherwise the balance is compared with the current game's
        /// hintCoin, e.g. 30 coins against a cost of 10 gives true. currentGameInfomation must be
        /// set first.
        /// </summary>
        public bool canHint()
        {
            if (Singleton<BuyHelper>.instance.IsBuyAll())
                return true;
            int hintCoin = currentGameInfomation.hintCoin;
            bool canHint = false;
            int coin = getCoin();
            if (coin >= hintCoin)
                canHint = true;
            return canHint;
        }

        public string boardPrefabeId = "";
        /// <summary>
        /// Spends the current game's hintCoin when the balance covers it, e.g. 30 minus 10 stores
        /// 20 and returns true. Otherwise it starts a reward video and returns false without
        /// changing the balance. Buy-all returns true without spending.
        /// </summary>
        public bool doHint()
        {
            if (Singleton<BuyHelper>.instance.IsBuyAll())
                return true;
            int hintCoin = currentGameInfomation.hintCoin;
            bool doneHint = false;
            int coin = getCoin();
            if (coin >= hintCoin)
            {
                coin -= hintCoin;
                PlantformHelper.SetInt("Coins", coin);
                doneHint = true;
            }
            else
            {
                Singleton<GameAdHelper>.instance.PlayRewardVideo();
            }
            return doneHint;
        }

        /// <summary>
        /// type 1 selects a board by the current chapter, type 2 by the current game, and type 3 a
        /// per-app total board. When no fixed name matches, the name is the appId enum member name
        /// followed by the id or "total", e.g. Math24 with game 10300 gives "Math2410300". Apps of
        /// type App return without submitting.
        /// </summary>
        public void CommitLeaderBoard(int type, int score)
        {
            if(currentAppInfo.appId == Data.AppType.App)
            {
                return;
            }
            string leaderboardStr = "";
            string scoreStr = "";

            // The score is sent as text because the platform call takes string arguments.
            scoreStr += score.ToString();
            if(type == 1)
            {
                if (currentAppInfo.appId == Data.AppType.think)
                {
                    switch(currentGameChapter.chapterId)
                    {
                        case 1000106:
                            leaderboardStr = "hardflipmemoscore";
                            break;
                        case 1010105:
                            leaderboardStr = "hardflipmathscore";
                            break;
                        default:
                            break;
                    }
                }
                if (currentAppInfo.appId == Data.AppType.TT)
                {
                    switch (currentGameChapter.chapterId)
                    {
                        case 2000101:
                            leaderboardStr = "amzdonscore";
                            break;
                        default:
                            break;
                    }
                }
                // Reached for any chapter or app without a fixed name above, so every type 1 call
                // ends with a non-empty board name.
                if(leaderboardStr.Length <= 0)
                {
                    leaderboardStr = currentAppInfo.appId.ToString();
                    leaderboardStr += currentGameChapter.chapterId.ToString();
                }
            }
            else if(type == 2)
            {
                // Only these game ids have fixed board names for Math24; any other id falls to the
                // default name below.
                if(currentAppInfo.appId == Data.AppType.Math24)
                {
                    switch(currentGameInfomation.gameId)
                    {
                        case 10108:
                            leaderboardStr = "math1";
                            break;
                        case 10109:
                            leaderboardStr = "math22";
                            break;
                        case 10110:
                            leaderboardStr = "math2";
                            break;
                        case 10111:
                            leaderboardStr = "math3";
                            break;
                        case 10208:
                            leaderboardStr = "math16";
                            break;
                        case 10210:
                            leaderboardStr = "math17";
                            break;
                        case 10209:
                            leaderboardStr = "math18";
                            break;
                        case 10211:
                            leaderboardStr = "math19";
                            break;
                        case 10212:
                            leaderboardStr = "math20";
                            break;
                        default:
                            break;
                    }

                }
                if (currentAppInfo.appId == Data.AppType.think)
                {
                    switch (currentGameInfomation.gameId)
                    {
                        case 10001:
                            leaderboardStr = "hardflipmemolevel";
                            break;
                        case 10002:
                            leaderboardStr = "think35";
                            break;
                        case 10003:
                            leaderboardStr = "think32";
                            break;
                        case 10004:
                            leaderboardStr = "think48";
                            break;
                        case 10005:
                            leaderboardStr = "think31";
                            break;
                        case 10006:
                            leaderboardStr = "think47";
                            break;

                        case 10101:
                            leaderboardStr = "hardflipmathlevel";
                            break;
                        case 10102:
                            leaderboardStr = "think37";
                            break;
                        case 10103:
                            leaderboardStr = "think38";
                            break;
                        case 10104:
                            leaderboardStr = "think39";
                            break;
                        case 10105:
                            leaderboardStr = "think42";
                            break;
                        case 10106:
                            leaderboardStr = "think25";
                            break;
                        case 10107:
                            leaderboardStr = "think21";
                            break;

                        case 10201:
                            leaderboardStr = "think28";
                            break;
                        case 10202:
                            leaderboardStr = "think27";
                            break;
                        case 10203:
                            leaderboardStr = "think20";
                            break;
                        case 10204:
                            leaderboardStr = "think29";
                            break;
                        case 10205:
                            leaderboardStr = "think26";
                            break;
                        case 10206:
                            leaderboardStr = "think23";
                            break;
                        case 10207:
                            leaderboardStr = "think24";
                            break;

                        case 10301:
                            leaderboardStr = "think101";
                            break;
                        case 10302:
                            leaderboardStr = "think102";
                            break;
                        case 10303:
                            leaderboardStr = "think103";
                            break;
                        case 10304:
                            leaderboardStr = "think104";
                            break;
                        case 10305:
                            leaderboardStr = "think105";
                            break;
                        case 10306:
                            leaderboardStr = "think109";
                            break;

                        default:
                            break;
                    }
                }
                if(leaderboardStr.Length <= 0)
                {
                    leaderboardStr = currentAppInfo.appId.ToString();
                    leaderboardStr += currentGameInfomation.gameId.ToString();
                }
            }
            else if (type == 3)
            {
                if (currentAppInfo.appId == Data.AppType.TT)
                {

                    leaderboardStr = "amzdonscoretotal";
                }
                // Apps other than TT get their enum name followed by "total".
                if (leaderboardStr.Length <= 0)
                {
                    leaderboardStr = currentAppInfo.appId.ToString();
                    leaderboardStr += "total";
                }
            }

            Debug.Log("DataManager CommitLeaderBoard leaderboardStr:" + leaderboardStr +" scoreStr:" + scoreStr);
            // Hands the command "leaderboard", the board name and the score string to the platform
            // layer, which does the submission.
            PlantformHelper.CallPlantform("leaderboard", leaderboardStr, scoreStr);
        }
    }
}
