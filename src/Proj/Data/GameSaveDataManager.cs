/*
 * Tracks per-chapter progress in two forms: a best value per chapter, kept in memory and in
 * PlantformHelper integer keys, and per-level records written as an XML file per chapter. The
 * shared instance reads every chapter's best value on creation by walking DataManager's games and
 * chapters. Per-level lists are loaded on demand by readDetailData, which holds only one chapter's
 * list at a time. doLevelPassDetail is the write path: the chapter's level type and score type
 * decide which of saveToPassCnt and saveToPassDetailCnt run and when a leaderboard is committed.
 * Methods ending in Serializ do similar work through serialized objects written with
 * DataSaverHelper to SavePassCnt and SaveDetail files.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Game.Proj.Manager;
using Game.Base;
using System.Xml;


namespace Game.Proj.Data
{
	public class GameSaveDataManager
	{


           /// <summary>
           /// Serializable snapshot of the chapter-to-best map, written to SavePassCnt.txt under
           /// DataSaverHelper's save path.
           /// </summary>
           [Serializable]
        private class PassCntToSave
        {
            private Dictionary<int, int> dataToSave;

            public void SaveData(Dictionary<int, int> gamePassCnt)
            {
                if (dataToSave == null)
                {
                    dataToSave = new Dictionary<int, int>();
                }
                // The snapshot is cleared before copying, so it mirrors the given map rather than
                // adding to an older copy.
                dataToSave.Clear();
                foreach (var item in gamePassCnt)
                {
                    dataToSave.Add(item.Key, item.Value);
                }
            }

            public void ReadData(Dictionary<int, int> gamePassCnt)
            {
                if (gamePassCnt == null)
                {
                    gamePassCnt = new Dictionary<int, int>();
                }
                if (dataToSave != null)
                {
                    foreach (var item in dataToSave)
                    {
                        // Add throws when a key is already in the target, so the target must not
                        // yet hold these chapters.
                        gamePassCnt.Add(item.Key, item.Value);
                    }
                }

            }

            public  bool SerializToFile()
            {
                String pathSave = DataSaverHelper.getSavePath();
                pathSave += "/SavePassCnt";
                pathSave += ".txt";
                try
                {
                    // A failure while writing is logged and reported as false instead of
                    // propagating.
                    DataSaverHelper.ObjectSaveToTxt(this, pathSave);
                    return true;
                }
                catch (Exception e)
                {
                    Debug.Log("PassCntToSave SaveData" + e.ToString());
                }
                return false;
            }
        }


              /// <summary>
              /// Serializable snapshot of the detail lists for one file group of chapters.
              /// </summary>
              [Serializable]
        private class PassDetailToSave
        {
            private Dictionary<int, List<DetailData>> dataToSave;

            public void SaveData(int chapterId, Dictionary<int, List<DetailData>> detailPass)
            {
                if (dataToSave == null)
                {
                    dataToSave = new Dictionary<int, List<DetailData>>();
                }
                dataToSave.Clear();
                foreach (var item in detailPass)
                {
                    // The group is chapterId / 100 in integer division. For example, chapters 301
                    // and 345 are both group 3 and kept together, while chapter 401 is left out.
                    if (Mathf.FloorToInt(item.Key / 100) == Mathf.FloorToInt(chapterId / 100))
                    {
                        dataToSave.Add(item.Key, item.Value);
                    }
                }
            }

            public void ReadData(Dictionary<int, List<DetailData>> gamePassDetail)
            {
                if (gamePassDetail == null)
                {
                    gamePassDetail = new Dictionary<int, List<DetailData>>();
                }
                if (dataToSave != null)
                {
                    foreach (var item in dataToSave)
                    {
                        gamePassDetail.Add(item.Key, item.Value);
                    }
                }

            }





        }







        /// <summary>
        /// One level's record; a levelId of 0 marks a slot with nothing recorded.
        /// </summary>
        [Serializable]
        public class DetailData
        {
            public int levelId;
            public int times;
            public int star;
            public int score;

            public DetailData()
            {
                times = 0;
                star = 0;
                levelId = 0;
                score = 0;
            }
            /// <summary>
            /// Copies field by field, so a caller changing the result leaves the stored record
            /// unchanged.
            /// </summary>
            public DetailData CopyData()
            {
                DetailData detailData = new DetailData();
                detailData.times = times;
                detailData.star = star;
                detailData.levelId = levelId;
                detailData.score = score;
                return detailData;
            }

            /// <summary>
            /// Example: levelId 3, star 2, times 40 and score 0 give `&lt;level index="3" star="2"
            /// time="40" score="0" /&gt;` followed by a newline. SetByXmlInfo reads the same
            /// attribute names back.
            /// </summary>
            public String GetXmlString()
            {
                String strXMl = "";
                strXMl += "<level " + "index=\"" + levelId.ToString() + "\" ";
                strXMl += "star=\"" + star.ToString() + "\" ";
                strXMl += "time=\"" + times.ToString() + "\" ";
                strXMl += "score=\"" + score.ToString() + "\" ";
                strXMl += "/>" + "\n";
                return strXMl;
            }

            /// <summary>
            /// Only attributes present on the element overwrite fields, and int.Parse throws on
            /// non-integer text.
            /// </summary>
            public void SetByXmlInfo(XmlElement levelElement)
            {

                XmlAttribute attr = levelElement.GetAttributeNode("index");
                if (attr != null)
                {
                    levelId = int.Parse(attr.Value);
                }
                attr = levelElement.GetAttributeNode("star");
                if (attr != null)
                {
                    star = int.Parse(attr.Value);
                }
                attr = levelElement.GetAttributeNode("time");
                if (attr != null)
                {
                    times = int.Parse(attr.Value);
                }
                attr = levelElement.GetAttributeNode("score");
                if (attr != null)
                {
                    score = int.Parse(attr.Value);
                }
            }

   




        }



		/// <summary>
		/// chapterId to best value; its meaning depends on the level type: score for Endless,
		/// highest level for MaxLevel and CanSkipLevel, and level count for AllOpenLevel.
		/// </summary>
		private Dictionary<int, int> gamePassCnt;

		/// <summary>
		/// chapterId to a list of per-level records, where slot i holds level i + 1; readDetailData
		/// keeps at most one chapter in it.
		/// </summary>
		private Dictionary<int, List<DetailData>> gamePassDetail;

        private PassCntToSave passCntToSave;

        private PassDetailToSave passDetailToSave;

	
		private static GameSaveDataManager _instance;

		private GameSaveDataManager()
		{
			gamePassCnt = new Dictionary<int, int>();
			gamePassDetail = new Dictionary<int, List<DetailData>>();
		}
		
		public static GameSaveDataManager GetInstance()
		{
			
			if (_instance == null)
			{
				
				_instance = new GameSaveDataManager();
				
				// Loading reads DataManager.gameInfomations, so that must already be filled before
				// the first GetInstance call.
				_instance.init();
			}
			
			return _instance;
		}

		public void init()
		{
			readSaveData();
		}


        //读取所有关卡通过信息
        public int getGamePassCnt(GameInfomation gameInfomation)
        {

			 
            
            if (gameInfomation == null) return 0;
            int count = 0;
            // Chapters are fetched by position 0 to getChapterCnt() - 1 and their pass counts
            // summed.
            for (int i = 0; i < gameInfomation.getChapterCnt(); i++)
            {

                GameChapter gameChapter = gameInfomation.getChapteById(i);
                 
                count += getChapterPassCnt(gameChapter);
                 
            }


            return count;
        }

        //读取所有某关卡通过信息
        public int getChapterPassCnt(GameChapter gameChapter)
        {
            if (gameChapter == null) return 0;
            int passCount = 0;
            int passedLevels = 0; 
		
  


            gamePassCnt.TryGetValue(gameChapter.chapterId, out passCount);
            if (passCount > 0)
            {
                if (gameChapter.chapterLevelType == LevelType.AllOpenLevel
                || gameChapter.chapterLevelType == LevelType.CanSkipLevel)
                {
                    List<DetailData> listDetail;


                    gamePassDetail.TryGetValue(gameChapter.chapterId, out listDetail);
                    //直接可跳关的从文件读取数据
                    if (listDetail == null)
                    {

                        // Loading this chapter's list can drop another chapter's list from memory.
                        readDetailData(gameChapter);
                        gamePassDetail.TryGetValue(gameChapter.chapterId, out listDetail);
                    }
                    if (listDetail != null)
                    {
                        for (int i = 0; i < listDetail.Count; i++)
                        {
                            passedLevels += (listDetail[i].times > 0 || listDetail[i].star > 0)?1:0;
                         
                        }
                        passCount = passedLevels; 
                    }

                }

            }

            return passCount;
        }
        //读取当前关卡通过最高纪录
        public int getMaxScore(GameChapter gameChapter)
        {
            if (gameChapter == null) return 0;
            int passCount = 0;
            gamePassCnt.TryGetValue(gameChapter.chapterId, out passCount);
            return passCount;
        }
        //读取当前关卡通过最高关卡等级
        public int getMaxPassLevel(GameChapter gameChapter)
        {
            if (gameChapter == null)
                return 0;
            if (gameChapter.chapterLevelType == LevelType.AllOpenLevel)
            {
                // All-open chapters report every level as reached, whatever is stored.
                return gameChapter.chapterLevelCnt;
            }

            int passCount = 0;
            gamePassCnt.TryGetValue(gameChapter.chapterId, out passCount);
            return passCount;
        }
        //判断当期关卡是否通过
        public bool isLevelPass(GameChapter gameChapter, int levelId)
        {
            if (gameChapter == null)
                return false;

            if (gameChapter.chapterLevelType == LevelType.AllOpenLevel
                || gameChapter.chapterLevelType == LevelType.CanSkipLevel)
            {

                List<DetailData> listDetail;

                gamePassDetail.TryGetValue(gameChapter.chapterId, out listDetail);
                //直接可跳关的从文件读取数据
                if (listDetail == null)
                {
                    readDetailData(gameChapter);
                    gamePassDetail.TryGetValue(gameChapter.chapterId, out listDetail);
                }
                if (listDetail != null)
                {
                    // Converts to the list's 0-based slot.
                    levelId--;
                    if (levelId < listDetail.Count && levelId >= 0)
                    {
                        if ((listDetail[levelId].times <= 0)
                            && listDetail[levelId].star <= 0)
                        {
                            return false;
                        }
                        return true;
                    }

                }

            }
            else
            {
                
                int passCount = 0;
                if (gamePassCnt.TryGetValue(gameChapter.chapterId, out passCount))
                {
					return levelId<= passCount;
                }
            }
            return false;
        }
        //读取关卡详细信息
        public DetailData getLevelDetailData(GameChapter gameChapter, int levelIndex)
        {
			if (gameChapter == null) return null;
			
			levelIndex--;
            DetailData detailData = null;
            List<DetailData> listDetail;
            gamePassDetail.TryGetValue(gameChapter.chapterId, out listDetail);
            //直接可跳关的从文件读取数据
            if (listDetail == null)
            {
                readDetailData(gameChapter);
                gamePassDetail.TryGetValue(gameChapter.chapterId, out listDetail);
            }
            if (listDetail == null) return null;
            if (listDetail != null && levelIndex < listDetail.Count)
            {
                detailData = listDetail[levelIndex].CopyData();
                if (detailData.levelId == 0)
                {
                    detailData = null;
                }
            }
            return detailData;
        }

        //保存某关卡详细信息
        public void doLevelPassDetail(GameChapter gameChapter, DetailData detailData,bool commitLd = true)
        {
            if (detailData == null) return;
            if (detailData.levelId <= 0 || detailData.levelId > gameChapter.chapterLevelCnt)
                return;
            bool isSave = false;
            //无尽模式只保存最大值
            if (gameChapter.chapterLevelType == LevelType.Endless)
            {
               // Endless chapters keep only the best score, and board 1 gets that score only when
               // it rose.
               isSave = saveToPassCnt(gameChapter, detailData.score);
               if (isSave && commitLd)
               {
				DataManager.GetInstance().CommitLeaderBoard(1, detailData.score);
			   }
            }
            else if (gameChapter.chapterLevelType == LevelType.MaxLevel)
            {
                //保存最大通关关数
                if (gameChapter.chapterScoreType == ScoreType.NoUse)
                {
                    // For MaxLevel chapters the best is the highest level reached. Board 2 gets
                    // the summed pass count of the current game when that best rose.
                    isSave = saveToPassCnt(gameChapter, detailData.levelId);
                }
                //保存每关卡星数
                if (gameChapter.chapterScoreType == ScoreType.Star)
                {
                    isSave = saveToPassCnt(gameChapter, detailData.levelId);
                    saveToPassDetailCnt(gameChapter, detailData);
                }
                //保存关卡星数，时间多个信息
                if (gameChapter.chapterScoreType == ScoreType.TimesAndStar)
                {
                    isSave = saveToPassCnt(gameChapter, detailData.levelId); 
                    saveToPassDetailCnt(gameChapter, detailData);
                }
                if (isSave && commitLd)
                DataManager.GetInstance().CommitLeaderBoard(2, getGamePassCnt(DataManager.GetInstance().currentGameInfomation));
                
            }
            else if (gameChapter.chapterLevelType == LevelType.AllOpenLevel
                || gameChapter.chapterLevelType == LevelType.CanSkipLevel)
            {
                // All-open chapters store the level count as their best, skippable ones the highest
                // passed level. Their pass total is counted from the level records, so it is
                // committed whenever it grows, not only when the stored best does.
                int passCnt = getChapterPassCnt(gameChapter);
                //所有关卡开放的，当前通过关卡也是最大关卡数量
                saveToPassCnt(gameChapter, gameChapter.chapterLevelType == LevelType.AllOpenLevel ? gameChapter.chapterLevelCnt : detailData.levelId);
                //保存关卡星数，时间多个信息
                saveToPassDetailCnt(gameChapter, detailData);
                // Example: 3 levels passed before; the first record with star > 0 for a new level
                // makes 4 and commits, while replaying a passed level leaves 3.
                isSave = getChapterPassCnt(gameChapter) > passCnt;
				 if (isSave && commitLd)
                DataManager.GetInstance().CommitLeaderBoard(2, getGamePassCnt(DataManager.GetInstance().currentGameInfomation));
                
            }
        }

 		/// <summary>
 		/// Each chapter's key holds the best value plus one, so reading subtracts one. A missing
 		/// key reads its default of 1 and gives 0, and a stored 5 gives 4. Add throws if two games
 		/// share a chapterId.
 		/// </summary>
 		private   void readSaveData()
        {
            if (gamePassCnt == null)
            {
                gamePassCnt = new Dictionary<int, int>();
            }
            gamePassCnt.Clear();
			Dictionary<int, GameInfomation> gameInfomations = DataManager.GetInstance().gameInfomations;
			GameChapter gameChapter = null;
			String keyInfo = "";
			foreach(GameInfomation gameInfomation in gameInfomations.Values)
			{
				if (gameInfomation == null) continue;
				for (int i = 0; i < gameInfomation.getChapterCnt(); i++)
				{
					gameChapter = gameInfomation.getChapteById(i);
					if (gameChapter == null) continue;
					 keyInfo = gameChapter.getMaxPassLevelKey();
					Debug.Log("xxx keyinfo:" + keyInfo+" has:"+PlantformHelper.HasKey(keyInfo)+ " value:"+ PlantformHelper.GetInt(keyInfo,0));
					// The logging line above reads the same key with default 0, so its value can
					// differ from this one when the key is absent.
					int value = PlantformHelper.GetInt(keyInfo,1);
					gamePassCnt.Add(gameChapter.chapterId, value-1);
				}
			}

			
            if (gamePassDetail == null)
            {
                gamePassDetail = new Dictionary<int, List<DetailData>>();
            }
 
        }

        /// <summary>
        /// Returns at once if this chapter's list is held; otherwise it discards any other
        /// chapter's list and builds chapterLevelCnt empty records. The list is registered before
        /// the file is read, so a missing or empty file still leaves a full list of empty records.
        /// </summary>
        private void readDetailData(GameChapter gameChapter)
        {

            if (gamePassDetail == null)
            {
                gamePassDetail = new Dictionary<int, List<DetailData>>();
            }
            if (gamePassDetail.Count >0)
            {
                if (gamePassDetail.ContainsKey(gameChapter.chapterId))
                    return ;
                else
                {
                    gamePassDetail.Clear();
                }
            }
            List<DetailData> detailList = new List<DetailData>();
            for (int i = 0; i < gameChapter.chapterLevelCnt; i++)
            {
                DetailData detailData = new DetailData();
                detailList.Add(detailData);
            }

            gamePassDetail.Add(gameChapter.chapterId, detailList);

            String dataInfo = DataSaverHelper.getSaveFileToString(gameChapter.getDetailFileName());
            if (dataInfo.Length > 0)
            {

                XmlDocument docXML = new XmlDocument();
                // With no resolver, the parser does not fetch external DTDs or entities named in
                // the file.
                docXML.XmlResolver = null;
                docXML.LoadXml(dataInfo);


                // The saved text must have a LevelInfo root; SelectSingleNode returns null without
                // it, and ChildNodes then throws.
                XmlNodeList xmlNodes = docXML.SelectSingleNode("LevelInfo").ChildNodes;

                if (xmlNodes.Count > 0)
                {
                    for (int i = 0; i < xmlNodes.Count; i++)
                    {
                        // Only the first chapterLevelCnt nodes are read.
                        if (i >= gameChapter.chapterLevelCnt)
                            break;
                        XmlElement childN = xmlNodes[i] as XmlElement;
                        int index = 0;

                        XmlAttribute indexAttr = childN.GetAttributeNode("index");
                        if (indexAttr != null)
                        {
                            // The index attribute is 1-based: index="3" fills slot 2, and a
                            // missing or out-of-range index is skipped.
                            index = int.Parse(indexAttr.Value) - 1;
                        }
                        if (index >= 0 && index < detailList.Count)
                        {
                            detailList[index].SetByXmlInfo(childN);
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Only raises the best. Example: stored 4 and new 3 returns false and writes nothing,
        /// while new 6 stores 6 in memory and 7 under the key, matching the minus one in
        /// readSaveData.
        /// </summary>
        private bool saveToPassCnt(GameChapter chapter,int value)
        {
            int chapterId = chapter.chapterId;
            if (gamePassCnt.ContainsKey(chapterId) == false)
            {
                gamePassCnt.Add(chapterId, value);
            }
            else
            {
                if (value > gamePassCnt[chapterId])
                {
                    gamePassCnt[chapterId] = value;
                }
                else
                {
                    //没有任何变化
                    return false;
                }

            }
            String keyValue = chapter.getMaxPassLevelKey(); 
            PlantformHelper.SetInt(keyValue, value + 1);
            Debug.Log("GameSaveDataManager saveToPassCnt "+keyValue + ":" + value);
            return true;
        }

        /// <summary>
        /// Loads the chapter's list, then merges the new record into its slot. TimesAndStar keeps
        /// the lower time, treating 0 as unset, plus the higher star; Star keeps the higher star;
        /// OnOff sets star to 1; other score types change no value. The file is rewritten only when
        /// a value changed.
        /// </summary>
        private void saveToPassDetailCnt(GameChapter gameChapter, DetailData detailData)
        {
            if (detailData == null) return;
            readDetailData(gameChapter);
            if (gamePassDetail.Count > 0)
            {
                int index = detailData.levelId - 1;
                List<DetailData> listDetail;
                gamePassDetail.TryGetValue(gameChapter.chapterId, out listDetail);
                if (listDetail != null)
                {
					bool isSave = false;
                    if (index < listDetail.Count)
                    {
                        // levelId is set in memory even when nothing else changes, but it reaches
                        // the file only on a later save.
                        listDetail[index].levelId = detailData.levelId;
                        //星级和时间类型
                        if (gameChapter.chapterScoreType == ScoreType.TimesAndStar)
                        {
                            // Example: stored times 40 and star 1 with new times 35 and star 1
                            // takes 35 and triggers a save.
                            if (detailData.times < listDetail[index].times || listDetail[index].times == 0)
                            {
                                listDetail[index].times = detailData.times;
								isSave = true;
                            }
                            if (detailData.star > listDetail[index].star)
                            {
                                listDetail[index].star = detailData.star;
								isSave = true;
                            }
                        }
                        else if (gameChapter.chapterScoreType == ScoreType.Star)
                        {
                            if (detailData.star > listDetail[index].star)
                            {
                                listDetail[index].star = detailData.star;
								isSave = true;
                            }
                        }else if (gameChapter.chapterScoreType == ScoreType.OnOff)
                        {
                            listDetail[index].star = 1;
							isSave = true;
                        }
                    }
					else
					{
						return;
					}
					
					if(isSave)
					{
						// The whole file is rebuilt from every slot whose levelId is above 0 and
						// replaces the previous contents.
						String strXMl = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + "\n";
						strXMl += "<LevelInfo>" + "\n";
						
						for (int i = 0; i < listDetail.Count; i++)
						{ 
							if (listDetail[i].levelId >0)
							{
								strXMl += listDetail[i].GetXmlString();
							}

						}

						strXMl += "</LevelInfo>";

						DataSaverHelper.setStringToSaveFile(gameChapter.getDetailFileName(), strXMl);
					}


                }


            }
        }
        

        /// <summary>
        /// Reads SavePassCnt.txt into gamePassCnt, then one SaveDetail file per chapter group into
        /// gamePassDetail. Errors are logged, and because one try wraps the group loop, a failure
        /// stops the remaining groups.
        /// </summary>
        private void readSaveDataSerializ()
        {

            String pathSave = DataSaverHelper.getSavePath();
            pathSave += "/SavePassCnt";
            pathSave += ".txt";

            
            try
            {

                passCntToSave = (PassCntToSave)DataSaverHelper.TxtReadToObject(pathSave, typeof(PassCntToSave));
                if (gamePassCnt == null)
                {
                    gamePassCnt = new Dictionary<int, int>();
                }
                if (passCntToSave != null)
                {
                    passCntToSave.ReadData(gamePassCnt);
                }
                Debug.Log("GameSaveDataManager readSaveData" + "path:" + pathSave + " obj:" + passCntToSave);
            }
            catch (Exception e)
            {
                Debug.Log("GameSaveDataManager readSaveData " + e.ToString());
            }

            //详细信息
            Dictionary<int, int> detailCount = new Dictionary<int, int>();
            foreach (var item in gamePassCnt)
            {
                // Collects distinct groups: for example, chapters 101, 102 and 205 give groups 1
                // and 2.
                int fileGroup = Mathf.FloorToInt(item.Key / 100);
                if (detailCount.ContainsKey(fileGroup) == false)
                {
                    detailCount.Add(Mathf.FloorToInt(item.Key / 100), 0);
                }
            }

            try
            {
                foreach (var item in detailCount)
                {
                    pathSave = DataSaverHelper.getSavePath();
                    pathSave += "/SaveDetail";
                    pathSave += string.Format("{0}", Mathf.FloorToInt(item.Key));
                    pathSave += ".txt";


                    passDetailToSave = (PassDetailToSave)DataSaverHelper.TxtReadToObject(pathSave, typeof(PassDetailToSave), typeof(DetailData));
                    if (gamePassDetail == null)
                    {
                        gamePassDetail = new Dictionary<int, List<DetailData>>();
                    }
                    if (passDetailToSave != null)
                    {
                        passDetailToSave.ReadData(gamePassDetail);
                    }
                    Debug.Log("GameSaveDataManager readSaveDataDetail" + "path:" + pathSave + " obj:" + passCntToSave);
                }
                
            }
            catch (Exception e)
            {
                Debug.Log("GameSaveDataManager readSaveData " + e.ToString());
            }
        }



         /// <summary>
         /// Uses the same raise-only rule as saveToPassCnt, then snapshots the whole map into
         /// SavePassCnt.txt and returns the write result.
         /// </summary>
         private bool saveToPassCntSerializ(GameChapter chapter, int value)
        {
            int chapterId = chapter.chapterId;
            if (gamePassCnt.ContainsKey(chapterId) == false)
            {
                gamePassCnt.Add(chapterId, value);
            }
            else
            {
                if (value > gamePassCnt[chapterId])
                {
                    gamePassCnt[chapterId] = value;
                }
                else
                {
                    //没有任何变化
                    return false;
                }

            }
            if (passCntToSave == null)
            {
                passCntToSave = new PassCntToSave();
            }
            passCntToSave.SaveData(gamePassCnt);
            return passCntToSave.SerializToFile();
        }


        /// <summary>
        /// Merges the record like saveToPassDetailCnt but has no OnOff case and always writes. The
        /// written group file holds every loaded chapter in the same hundred-group.
        /// </summary>
        private void saveToPassDetailCntSerializ(GameChapter gameChapter, DetailData detailData)
        {
            if (detailData == null) return;
            //读取详细信息
            int index = detailData.levelId - 1;
            List<DetailData> listDetail;
            //有该章节
            if (gamePassDetail.TryGetValue(gameChapter.chapterId, out listDetail)==false)
            {
                listDetail = new List<DetailData>();
                for (int i = 0; i < gameChapter.chapterLevelCnt; i++)
                {
                    DetailData detailDataNew = new DetailData();
                    listDetail.Add(detailDataNew);
                }
                // A newly built list stores the caller's object itself at the slot, not a copy.
                listDetail[index] = detailData;
                gamePassDetail.Add(gameChapter.chapterId, listDetail);
            }
            else
            {
                listDetail[index].levelId = detailData.levelId;
                //星级和时间类型
                if (gameChapter.chapterScoreType == ScoreType.TimesAndStar)
                {
                    if (detailData.times < listDetail[index].times || listDetail[index].times == 0)
                    {
                        listDetail[index].times = detailData.times;
                    }
                    if (detailData.star > listDetail[index].star)
                    {
                        listDetail[index].star = detailData.star;
                    }
                }
                else if (gameChapter.chapterScoreType == ScoreType.Star)
                {
                    if (detailData.star > listDetail[index].star)
                    {
                        listDetail[index].star = detailData.star;
                    }
                }
            }

            if (passDetailToSave == null)
            {
                passDetailToSave = new PassDetailToSave();
            }
            passDetailToSave.SaveData(gameChapter.chapterId,gamePassDetail);

            String pathSave = DataSaverHelper.getSavePath();
            pathSave += "/SaveDetail";
            // Example: chapter 305 writes SaveDetail3.txt.
            pathSave += string.Format("{0}", Mathf.FloorToInt(gameChapter.chapterId / 100));
            pathSave += ".txt";
            try
            {
                DataSaverHelper.ObjectSaveToTxt(passDetailToSave, pathSave);
            }
            catch (Exception e)
            {
                Debug.Log("GameSaveDataManager saveToPassDetailCnt " + e.ToString());
            }
        }

	}
}
