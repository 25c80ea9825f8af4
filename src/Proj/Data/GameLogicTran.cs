/*
 * Parses one chapter's per-level settings from an XML map resource and hands them out by level
 * index. GetInstance builds a single shared instance on first call, and init sets m_lastChapterId
 * to -1. loadLevelTranInfo takes the current game and chapter from DataManager, loads that
 * chapter's map file, and turns each child element into a LevelTran keyed by its index attribute.
 * getLeveInfoByIndex loads on demand when nothing is held. For three listed game ids it always
 * reads entry 1 and rewrites that entry's fields to match the requested index.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Game.Proj.Manager;
using Game.Base;
using System.Xml;

namespace Game.Proj.Data
{
	/// <summary>
	/// One level's settings as parsed from a map element; a field whose attribute is absent keeps
	/// the default set during loading, or the type's zero value.
	/// </summary>
	public class LevelTran
	{
		 public int levelIndex;
		 public int gameType;
		 /// <summary>
		 /// Filled from the numA_X/numA_Y attributes, and numB from numB_X/numB_Y; Vector2 is a
		 /// struct, so its components are set in place on the field.
		 /// </summary>
		 public Vector2 numA;
		 public Vector2 numB ;
		 public int subjectCount;
	 	 public float playTime;
		 public float remTime ;
		 public int reliveCount;
		 public int star;
		 public int answerTime;
		 public int typeCnt ;
		 public string subject;
		 public string answer ;

		 public List<int> sb_num;
	}

	
	public class GameLogicTran
	{
		private static GameLogicTran _instance;
		
		private int m_lastChapterId ;
		
		/// <summary>
		/// Levels of the last loaded chapter, keyed by LevelTran.levelIndex.
		/// </summary>
		private Dictionary<int, LevelTran> m_levelTran;
		
		public static GameLogicTran GetInstance()
		{
			
			if (_instance == null)
			{
				
				_instance = new GameLogicTran();
				
				_instance.init();
			}
			
			return _instance;
		}
		
		public void init()
		{
			Debug.Log("GameLogicTran init()......");
			m_lastChapterId = -1;
		}
		
		public void loadLevelTranInfo()
		{
			int chapterId = DataManager.GetInstance().currentGameChapter.chapterId;
			
			if (m_lastChapterId == chapterId  && m_levelTran != null && m_levelTran.Count > 0) return;
			//加载应用数据
			if (m_levelTran == null)
			{
				m_levelTran = new Dictionary<int, LevelTran>();
			}
			
			// Emptied before refilling so no level from a previously loaded chapter remains.
			m_levelTran.Clear();
			
			GameInfomation info = DataManager.GetInstance().currentGameInfomation;
			

			//加载应用章节
			 
		 	String path = "G";
			path += info.gameId.ToString();

			
			// Example: gameId 10003 and chapterId 2 give the path "G10003/Map/map_2.xml".
			path +=  "/Map/map_";
			
			path += chapterId.ToString();
			path += ".xml";
			
			// The root is looked up as "LEVELAINFO" in the game's bundle; when it comes back null,
			// the dictionary stays empty.
			XmlNode root = ResManager.GetInstance().LoadXml(path,"LEVELAINFO",info.GetBunndleName());
			
		 	if(root != null)
			{
				XmlNodeList list = root.ChildNodes;
				
				for (int i = 0; i < list.Count ; i++) 
				{
					XmlElement childN = list[i] as XmlElement;
					// Child nodes that are not elements, such as comments or whitespace, are
					// passed over.
					if (childN == null) continue;
					LevelTran tran = new LevelTran();
					
					XmlAttribute att = childN.GetAttributeNode("playType");
					
					if (att != null)
					{
						// int.Parse throws on non-integer text, and nothing here catches it, so
						// one malformed attribute ends the whole load.
						tran.gameType = int.Parse(att.InnerText); 
					}
					
					att = childN.GetAttributeNode("numA_X");
					
					
					if (att != null)
					{
						tran.numA.x = int.Parse(att.InnerText); 
					}
					att = childN.GetAttributeNode("numA_Y");
					if (att != null)
					{
						tran.numA.y = int.Parse(att.InnerText); 
					}
					
					
					att = childN.GetAttributeNode("numB_X");

					if (att != null)
					{
						tran.numB.x = int.Parse(att.InnerText); 
					}
					att = childN.GetAttributeNode("numB_Y");
					if (att != null)
					{
						tran.numB.y = int.Parse(att.InnerText); 
					}
					
					att = childN.GetAttributeNode("typeCnt");

					if (att != null)
					{
						tran.typeCnt = int.Parse(att.InnerText); 
					}
					
					
					att = childN.GetAttributeNode("subjectCount");
				    // Defaults for absent attributes are subjectCount 1, remTime 1500, reliveCount
				    // 0, empty subject and answer, and levelIndex 1.
				    tran.subjectCount = 1;
					if (att != null)
					{
						tran.subjectCount = int.Parse(att.InnerText); 
					}
					
					att = childN.GetAttributeNode("playTime");

					if (att != null)
					{
						// playTime and remTime are floats, but their attribute text must be an
						// integer because it goes through int.Parse.
						tran.playTime = int.Parse(att.InnerText); 
					}
					tran.remTime = 1500;
		
					att = childN.GetAttributeNode("remTime");
					if (att != null)
					{
						tran.remTime = int.Parse(att.InnerText); 
					}

					tran.reliveCount = 0;
					
					
					att = childN.GetAttributeNode("reliveCount");
					if (att != null)
					{
						tran.reliveCount = int.Parse(att.InnerText); 
					}

					tran.subject = "";
					
					
					att = childN.GetAttributeNode("subject");
					if (att != null)
					{
						tran.subject = att.InnerText; 
					}
					
					
					tran.answer = "";
					
					
					att = childN.GetAttributeNode("answer");
					if (att != null)
					{
						tran.answer = att.InnerText; 
					}
					
					tran.levelIndex = 1;
					
					
					att = childN.GetAttributeNode("index");
					if (att != null)
					{
						tran.levelIndex = int.Parse(att.InnerText); 
					}
			
					tran.answerTime = 0;
					tran.star = 0;

					// Add throws on a duplicate key, so index values must be unique within a map;
					// every element without an index maps to 1.
					m_levelTran.Add(tran.levelIndex, tran);
				}
			}
			
			

		}
		
		public bool getLeveInfoByIndex(int index, out LevelTran levelTran)
		{
			// The requested index is kept in levelIndex because the switch below may replace
			// index.
			int gameId = DataManager.GetInstance().currentGameInfomation.gameId;
			int levelIndex = index;
			
			//老式加载方式
			switch (gameId)
			{
				case 10005:
				case 10102:
				case 10003:
				{
					// For these games every request reads the chapter's entry 1.
					index = 1;
					break;
				}
			}
			 
			if (m_levelTran == null || m_levelTran.Count == 0)
			{
				loadLevelTranInfo();
			}
			
			// levelTran is null when the index is not present, and res is then false.
			bool res = m_levelTran.TryGetValue(index, out levelTran);
			
			//老式加载方式
			switch (gameId)
			{
				case 10005:
				case 10102:
				case 10003:
				{
					if (levelTran != null)
					{
						// This writes into the cached entry itself. Example: requesting 5 for game
						// 10003 returns entry 1 with levelIndex 5 and subjectCount 5, and later
						// readers of entry 1 see those values.
						levelTran.levelIndex = levelIndex;
						if (gameId == 10003)
						{
							levelTran.subjectCount = levelIndex;
						}
					}
					break;
				}
				
			}
			
			
			return res;
		}
	}
}
