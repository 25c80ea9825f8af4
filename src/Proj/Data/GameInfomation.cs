/*
 * Loads the game catalogue from XML. The catalogue has an app branch id, super-types listing game
 * ids, per-game settings and the chapters each game expands into. GameSuperType seeds the shared
 * id-to-GameInfomation dictionary with empty entries. GameInfomation.loadInfoFromXml fills one
 * entry and creates its GameChapter list, passing each chapter its computed id, level count, lock
 * value and prefab id. Chapters point back to their game and build save keys and score file names
 * from its getSaveId, so a chapter's key methods depend on the parent game having loaded first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Game.Base;
using Game.Proj.Manager;
using UnityEngine;

namespace Game.Proj.Data
{
    public class AppInfo
    {
        public AppType appId { get; private set; } // 应用对应的分支编号

        /// <summary>
        /// A missing appId attribute leaves the value unchanged. The name is matched
        /// case-insensitively, and an unknown name makes Enum.Parse throw.
        /// </summary>
        public void loadInfoFromXml(XmlElement xmlInfoNode)
        {
            XmlAttribute attr = xmlInfoNode.GetAttributeNode("appId");
            if (attr != null)
            {
                appId = (AppType)Enum.Parse(typeof(AppType), attr.InnerText, true);
            }
        }

    }


    public class GameSuperType
    {
        public int typeId { get; private set; } // 游戏对应id ，根据类型配表
        public string typeName { get; private set; }
        public List<int> gameTypeId { get; private set; }

        /// <summary>
        /// Reads the super-type's id and name, then every child element carrying a gameid
        /// attribute. Children without that attribute, and non-element nodes, are skipped.
        /// </summary>
        public void loadInfoFromXml(XmlElement xmlInfoNode, ref Dictionary<int, GameInfomation> gameInfomations)
        {
            XmlElement xmlElem = xmlInfoNode;
            XmlAttribute attr = null;

            attr = xmlElem.GetAttributeNode("id");
            if (attr != null)
            {
                typeId = Int32.Parse(attr.InnerText);
            }

            attr = xmlElem.GetAttributeNode("name");
            if (attr != null)
            {
                typeName = attr.InnerText;
            }

            // Rebuilt on every call, so reloading replaces the id list rather than appending to
            // it.
            gameTypeId = new List<int>();


            XmlNodeList gameNodeIds = xmlElem.ChildNodes;
            for (int i = 0; i < gameNodeIds.Count; i++)
            {
                XmlElement gameIdElement = gameNodeIds[i] as XmlElement;
                if (gameIdElement == null) continue;

                attr = gameIdElement.GetAttributeNode("gameid");
                if (attr != null)
                {
                    int gameId = Int32.Parse(attr.InnerText);
                    gameTypeId.Add(gameId);

                    if (gameInfomations != null)
                    {
                        // The entry added here is empty; its fields keep defaults until its own
                        // loadInfoFromXml runs. Dictionary.Add throws if two super-types list the
                        // same gameid.
                        GameInfomation gameInfomation = new GameInfomation();
                        gameInfomations.Add(gameId, gameInfomation);
                    }
                }

            }
        }
    }

    public class GameInfomation
    {
        public int gameId { get; private set; } // 游戏对应id ，根据类型配表
        public string gameName { get; private set; }

        public int oldGameId { get; private set; } // 老的游戏对应的游戏id ，根据类型配表

        public int hintCoin { get; private set; }
        public bool hintOnce { get; private set; }

        public int totalCnt { get; private set; } // 可玩总关卡数
        List<GameChapter> gameChapter;

        private string bunndleName;
        private string bunndleNameEditor;


        public GameInfomation()
        {
        }

        /// <summary>
        /// Clearing the chapter list first makes a repeated load replace the chapters instead of
        /// duplicating them. Optional attributes fall back to defaults: oldGameId -1, no bundle
        /// names, hintCoin 1, hintOnce true.
        /// </summary>
        public void loadInfoFromXml(int id, XmlElement gameInfoXml)
        {
            if (gameChapter == null) { gameChapter = new List<GameChapter>(); }
            gameChapter.Clear();
            this.gameId = id;
            XmlElement gameInfoElem = gameInfoXml;
            XmlAttribute attr = null;

            attr = gameInfoElem.GetAttributeNode("name");
            if (attr != null)
            {
                gameName = attr.InnerText;
            }

            string[] lockInfo = null;
            attr = gameInfoElem.GetAttributeNode("lock");
            if (attr != null)
            {
                lockInfo = attr.InnerText.Split(',');
            }

            oldGameId = -1;
            attr = gameInfoElem.GetAttributeNode("oldid");
            if (attr != null)
            {
                oldGameId = Int32.Parse(attr.InnerText);
            }

            bunndleName = "";
            attr = gameInfoElem.GetAttributeNode("bunndle");
            if (attr != null)
            {
                bunndleName = attr.InnerText;
            }

            bunndleNameEditor = "";
            attr = gameInfoElem.GetAttributeNode("bunndleEditor");
            if (attr != null)
            {
                bunndleNameEditor = attr.InnerText;
            }

            hintCoin = 1;
            attr = gameInfoElem.GetAttributeNode("hintCoin");
            if (attr != null)
            {
                hintCoin = Int32.Parse(attr.InnerText);
            }

            hintOnce = true;
            attr = gameInfoElem.GetAttributeNode("hintOnce");
            if (attr != null)
            {
                // Any parsed value above zero means true, so "0" and negative numbers turn the
                // one-time hint off.
                hintOnce = Int32.Parse(attr.InnerText) > 0 ? true : false;
            }


            // The lock list is one flat list across all loop groups, and this offset tracks where
            // the current group starts. For example, groups with loop 3 then loop 2 and
            // lock="0,5,0,7,1" give the second group's first chapter index 3, which is 7. Chapters
            // past the end of the list get lock 0.
            int lockIndexBase = 0;
            // 加载游戏章节的信息 包括prefab路径等
            XmlNodeList chapterNodes = gameInfoElem.ChildNodes;
            for (int i = 0; i < chapterNodes.Count; i++)
            {
                XmlElement chapterGroupElem = chapterNodes[i] as XmlElement;
                if (chapterGroupElem == null) continue;

                // Only children with a loop attribute produce chapters. Each produces loopCnt
                // chapters that share this element's attributes.
                attr = chapterGroupElem.GetAttributeNode("loop");
                if (attr != null)
                {
                    int loopCnt = Int32.Parse(attr.InnerText);
                    int cnt = 60; //默认60个关卡
                    attr = chapterGroupElem.GetAttributeNode("cnt");
                    if (attr != null)
                    {
                        cnt = Int32.Parse(attr.InnerText);
                    }

                    attr = chapterGroupElem.GetAttributeNode("cntlist");
                    string[] cntlist = null;
                    if (attr != null)
                    {
                        cntlist = attr.InnerText.Split(',');

                    }

                    int chapterPrefabId = gameId;
                    string[] prefabIdList = null;
                    attr = chapterGroupElem.GetAttributeNode("prefabId");
                    if (attr != null)
                    {
                        prefabIdList = attr.InnerText.Split(',');
                    }

                    
                    for (int j = 0; j < loopCnt; j++)
                    {
                        GameChapter info = new GameChapter();
                        int lockInfoForChapter = 0;
                        if (lockInfo != null && (lockIndexBase + j) < lockInfo.Length)
                        {
                            lockInfoForChapter = Int32.Parse(lockInfo[lockIndexBase + j]);
                        }

                        if (cntlist != null && j < cntlist.Length)
                        {
                            // cnt is overwritten in place. Chapters after cntlist runs out keep
                            // the last listed value, not the group's cnt or the 60 default.
                            cnt = Int32.Parse(cntlist[j]);
                        }

                        if (prefabIdList != null && j < prefabIdList.Length)
                        {
                            // Without prefabId the chapter's prefab id is the bare gameId. With
                            // it, the id becomes gameId*100 plus the listed number, and that value
                            // also carries over to later chapters beyond the list.
                            chapterPrefabId = gameId * 100 + Int32.Parse(prefabIdList[j]);
                        }

                        // Chapter numbers continue across groups and start at 1. For gameId 10120
                        // the first three chapters are 1012001, 1012002 and 1012003.
                        int chapterId = gameId * 100 + gameChapter.Count + 1;
                        info.loadInfoFromXml(this, chapterId, cnt, lockInfoForChapter, chapterGroupElem, chapterPrefabId);
                        gameChapter.Add(info);
                    }

                    lockIndexBase = lockIndexBase + loopCnt;
                }
            }

            // Totals are recomputed from the freshly built chapter list, so the total matches what
            // was just loaded.
            CalculateTotalCnt();
        }

        /// <summary>
        /// Only MaxLevel and AllOpenLevel chapters count toward the total. Chapters of any other
        /// level type, such as Endless, add nothing.
        /// </summary>
        public void CalculateTotalCnt()
        {
            totalCnt = 0;
            for (int i = 0; i < gameChapter.Count; i++)
            {
                if (gameChapter[i].chapterLevelType == LevelType.MaxLevel || gameChapter[i].chapterLevelType == LevelType.AllOpenLevel)
                {
                    totalCnt += gameChapter[i].chapterLevelCnt;
                }
            }
        }

        public int getChapterCnt()
        {
            return gameChapter.Count;
        }

        public GameChapter getChapteById(int chapterIndex)
        {
            GameChapter info = null;

            // chapterIndex % 100 is used directly as the list index, and ids out of range return
            // null.
            int curChapterIndex = chapterIndex % 100;
            if (curChapterIndex >= 0 && curChapterIndex < gameChapter.Count)
            {
                info = gameChapter[curChapterIndex];
            }
            if (info == null)
            {
                return null;
            }

            // Callers get a shallow copy, so changing it leaves the stored chapter alone, though
            // the copy still points to the same parent GameInfomation.
            return info.CopySelf();
        }

        public bool HasUIType(UIUseType uIUseType)
        {
            for (int i = 0; i < gameChapter.Count; i++)
            {
                if (gameChapter[i].chapterUIUseType == uIUseType)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the save identifier as id*1000 plus chapterId, using oldGameId when it is
        /// positive and gameId otherwise. For example, gameId 10120 with chapter 3 gives
        /// "10120003". Three specific game ids with an old id return fixed strings that ignore
        /// chapterId. An oldGameId of 0 takes the gameId branch.
        /// </summary>
        public string getSaveId(int chapterId)
        {
            string saveId = "";
            if (oldGameId > 0)
            {
                if (gameId == 10108)
                {
                    saveId = "11001";
                }
                else if (gameId == 10110)
                {
                    saveId = "11002";
                }
                else if (gameId == 10111)
                {
                    saveId = "11003";
                }
                else
                {
                    saveId += oldGameId * 1000 + chapterId;
                }
            }
            else
            {
                saveId += gameId * 1000 + chapterId;
            }

            return saveId;
        }

        //oldGameId<0：返回gameid；否则：返回oldGameId
        public int getOldGameId()
        {
            if (oldGameId < 0)
            {
                return gameId;
            }
            else
            {
                return oldGameId;
            }
        }

        public string GetBunndleName()
        {
            return bunndleName;
        }
    }

    public class GameChapter
    {
        public int chapterId { get; private set; }                   // 章节对应id
        public string chapterName { get; private set; }              // 章节名字
        public int chapterLevelCnt { get; private set; }             // 本章节关卡数
        public UIUseType chapterUIUseType { get; private set; }      // 本章节使用的关卡选择方式
        public LevelType chapterLevelType { get; private set; }      // 本章节关卡解锁方式
        public ScoreType chapterScoreType { get; private set; }      // 本章节关卡分数机制
        public int unlockInfo { get; private set; }                  // 本章节解锁信息，0 表示无需解锁信息
        public string gameScene { get; private set; }                // 本章节小游戏的场景名字
        public float winAdParam { get; private set; }                // 通关后广告的出现概率参数
        public float failAdParam { get; private set; }               // 失败后广告的出现概率参数

        public int prefabId { get; private set; }                    // prefab的id
        public string oldScoreKey { get; private set; }              // 旧的分数key

        public GameInfomation gameInfomation { get; private set; }          // 父类游戏的信息

        public GameChapter()
        {

        }

        /// <summary>
        /// Sets only the fields listed here. gameInfomation, prefabId, gameScene and oldScoreKey
        /// are left as they were.
        /// </summary>
        public void setDefalut(int id)
        {
            this.chapterId = id;
            this.chapterName = "chapter";
            this.chapterLevelCnt = 60;
            this.chapterUIUseType = UIUseType.UILevel;
            this.chapterLevelType = LevelType.MaxLevel;
            this.chapterScoreType = ScoreType.NoUse;
            this.unlockInfo = 0;
            this.winAdParam = 2.0f;
            this.failAdParam = 1.0f;
        }

        /// <summary>
        /// The caller computes id, level count, lock value and prefab id. Attributes read here
        /// override the remaining fields, and missing enum attributes keep whatever value the field
        /// already held.
        /// </summary>
        public void loadInfoFromXml(GameInfomation gameInfo, int id, int chapterCnt, int lockInfo, XmlElement chapterInfoXml, int chapterPrefabId)
        {
            this.gameInfomation = gameInfo;
            this.chapterId = id;
            this.chapterLevelCnt = chapterCnt;
            this.unlockInfo = lockInfo;
            prefabId = chapterPrefabId;
            XmlAttribute attr = null;

            attr = chapterInfoXml.GetAttributeNode("name");
            if (attr != null)
            {
                chapterName = attr.InnerText;
                // Formatting happens only when "{0}" appears after position 0. "Level {0}" on
                // chapter 1012003 becomes "Level 3", but a name starting with "{0}" is stored
                // unformatted.
                if (chapterName.IndexOf("{0}") > 0)
                {
                    chapterName = string.Format(chapterName, chapterId % 100);
                }
            }

            attr = chapterInfoXml.GetAttributeNode("uiuse");
            if (attr != null)
            {
                // The uiuse, leveltype and scoretype names are matched case-insensitively, and an
                // unknown name throws.
                chapterUIUseType = (UIUseType)Enum.Parse(typeof(UIUseType), attr.InnerText, true);

            }

            attr = chapterInfoXml.GetAttributeNode("leveltype");
            if (attr != null)
            {
                chapterLevelType = (LevelType)Enum.Parse(typeof(LevelType), attr.InnerText, true);
            }

            attr = chapterInfoXml.GetAttributeNode("scoretype");
            if (attr != null)
            {
                chapterScoreType = (ScoreType)Enum.Parse(typeof(ScoreType), attr.InnerText, true);
            }

            attr = chapterInfoXml.GetAttributeNode("game");
            if (attr != null)
            {
                gameScene = attr.InnerText;
            }

            // Default ad parameters are 2 on win and 1 on fail, with fail raised to 2 for Endless
            // chapters. The adWin and adFail attributes override either value.
            winAdParam = 2.0f;
            failAdParam = 1.0f;
            if (chapterLevelType == LevelType.Endless)
            {
                failAdParam = 2.0f;
            }

            attr = chapterInfoXml.GetAttributeNode("adWin");
            if (attr != null)
            {
                // InvariantCulture makes "0.5" parse the same way on devices whose locale uses a
                // comma decimal separator.
                winAdParam = float.Parse(attr.InnerText, CultureInfo.InvariantCulture);
            }

            attr = chapterInfoXml.GetAttributeNode("adFail");
            if (attr != null)
            {
                failAdParam = float.Parse(attr.InnerText, CultureInfo.InvariantCulture);
            }

            oldScoreKey = "";
            attr = chapterInfoXml.GetAttributeNode("oldScoreKey");
            if (attr != null)
            {
                oldScoreKey = attr.InnerText;
            }

            // These checks run after all fields are assigned, so a rejected chapter is left filled
            // in but is never added, because the exception propagates through
            // GameInfomation.loadInfoFromXml.
            if (chapterLevelType == LevelType.Endless && chapterScoreType != ScoreType.NoUse)
            {
                throw new Exception("存档配置不正确:chapterLevelType == LevelType.Endless && chapterScoreType != ScoreType.NoUse");
            }

            if (chapterLevelType == LevelType.MaxLevel && chapterScoreType == ScoreType.OnOff)
            {
                throw new Exception("存档配置不正确:chapterLevelType == LevelType.MaxLevel && chapterScoreType == ScoreType.OnOff");
            }

            if (chapterLevelType == LevelType.AllOpenLevel && chapterScoreType == ScoreType.NoUse)
            {
                throw new Exception("存档配置不正确:chapterLevelType == LevelType.Endless && chapterScoreType == ScoreType.NoUse");
            }
        }

        public GameChapter CopySelf()
        {
            return (GameChapter)this.MemberwiseClone();
        }

        /// <summary>
        /// Looks up localized text using chapterName as the key. Only the default name "chapter" is
        /// formatted, with the chapter's last two digits. size stays 0 unless the language entry
        /// gives a positive font size.
        /// </summary>
        public void getChapterName(out String name, out int size)
        {
            LanguageParam param = Singleton<LanguageInfo>.instance.getInfo(this.chapterName);
            if (chapterName.Equals("chapter"))
            {
                name = String.Format(param.value, chapterId % 100);
            }
            else
            {
                name = param.value;
            }
            size = 0;
            if (param.fontSize > 0)
            {
                size = param.fontSize;
            }
        }

        /// <summary>
        /// A non-empty oldScoreKey is used as is. Otherwise the key is built from the save id:
        /// chapter 1012003 of game 10120 gives "LevelDetail10120003_1".
        /// </summary>
        public string getMaxPassLevelKey()
        {
            string key = "";
            if (oldScoreKey.Length > 0)
            {
                key = oldScoreKey;
            }
            else
            {
                key = "LevelDetail";
                key += gameInfomation.getSaveId(chapterId % 100);
                key += "_1";
            }

            return key;
        }

        public string getDetailFileName()
        {
            // For app branch X and the same chapter this yields "/Xscore10120003.xml", built from
            // the current app's id in DataManager.
            return "/" + DataManager.GetInstance().currentAppInfo.appId.ToString() + "score" + gameInfomation.getSaveId(chapterId % 100) + ".xml";
        }
    }
}
