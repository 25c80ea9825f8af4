/*
 * Sets up the pipe puzzle level: it loads piece and board prefabs, builds a board, and turns the
 * level's map string into pipes on it. Each map record is four characters (type, x, y, rotation),
 * the layout PipeBoard.GetMapInfo writes using m_typeToSimpleMapId. Reset, save, answer, hint and
 * the random-rotation operation are each passed on to the PipeBoard found among this object's
 * children.
 */
using Game.Base;
using Game.Proj.Game;
using UnityEngine;

using System.Collections.Generic;
using System.Xml;

namespace Game.Proj.Manager 
{
	public class Map10208 : MapBoard {

		/// <summary>
		/// Piece type to the one-character id GetMapInfo writes; UpZipMap parses that character
		/// back as the type id for CreatePipe.
		/// </summary>
		public Dictionary<GridType10208 ,string> m_typeToSimpleMapId;

		/// <summary>
		/// Casts the shared MapHelper singleton, so it works only while that singleton is a
		/// Map10208; otherwise the cast throws.
		/// </summary>
		public static Map10208 Mapinstance(){
			return (Map10208)Singleton<MapHelper>.instance;
		}

		protected override void Awake(){
			base.Awake ();
			prefabHeaderPath = "G10208/Prefabs/";
			m_prefabeDic = new Dictionary<string, GameObject> ();

			Data.GameInfomation curGameInfo = DataManager.GetInstance ().currentGameInfomation;

			LoadPrefab ("10208_1", "G10208/Prefabs/PipeSight.prefab");
			LoadPrefab ("10208_2", "G10208/Prefabs/PipeBend.prefab");
			LoadPrefab ("10208_3", "G10208/Prefabs/PipeHeard.prefab");
			LoadPrefab ("10208_4", "G10208/Prefabs/PipeEnd.prefab");
			LoadPrefab ("10208_5", "G10208/Prefabs/PipeThree.prefab");
			LoadPrefab ("10208_6", "G10208/Prefabs/PipeCross.prefab");
			LoadPrefab ("10208_7", "G10208/Prefabs/PipeTBend.prefab");
			LoadPrefab ("5_5", "G10208/Prefabs/BoardPipe5_5.prefab");
			LoadPrefab ("6_6", "G10208/Prefabs/BoardPipe6_6.prefab");
			LoadPrefab ("7_7", "G10208/Prefabs/BoardPipe7_7.prefab");

			m_typeToSimpleMapId = new Dictionary<GridType10208 ,string> ();
			m_typeToSimpleMapId.Add (GridType10208.Sight, "1");
			m_typeToSimpleMapId.Add (GridType10208.Bend, "2");
			m_typeToSimpleMapId.Add (GridType10208.Heard, "3");
			m_typeToSimpleMapId.Add (GridType10208.End, "4");
			m_typeToSimpleMapId.Add (GridType10208.Three, "5");
			m_typeToSimpleMapId.Add (GridType10208.Cross, "6");
			m_typeToSimpleMapId.Add (GridType10208.TBend, "7");
		}

		public override void LoadMap(){
			Debug.Log ("Map10208 loadMap()......");
			base.LoadEdit(Mapinstance(), "");

			GameObject boardObj = null;
			// LoadBoard supplies the board object whose PipeBoard receives the decoded map.
			base.LoadBoard ("BoardPipe" , out boardObj);
			Debug.Log ("Map10208 loadMap board success......");

			//解档地图信息
			XmlElement levelInfo = MapManager.GetInstance().GetLevelMapInfo();
			PipeBoard pipeBoard = boardObj.GetComponent<PipeBoard> ();
			if (levelInfo!=null && pipeBoard != null) {
				string map = levelInfo.GetAttribute("map");
				if (map.Length > 0) {
					// Pipes are created with doConnect false; PipeBoard.ResetMe registers all
					// children afterwards.
					UpZipMap (map, pipeBoard, 0);
				} 
			}
			Debug.Log ("Map10208 loadMap unzip success......");
		}

		public override void ResetMap(){
			// ResetMe re-registers and re-checks the board and clears its win and hint flags.
			PipeBoard pipeBoard = GetComponentInChildren<PipeBoard> ();
			if (pipeBoard) {
				pipeBoard.ResetMe ();			
			}
		}

		public override void SaveMap(){
			Debug.Log ("Map10208 saveMap()......");
			string mapInfo = "";
			PipeBoard pipeBoard = GetComponentInChildren<PipeBoard> ();
			if (pipeBoard) {
				pipeBoard.GetMapInfo(out mapInfo);
				SaveMapCommon (mapInfo , m_boardMapName);
			}
		}
		public override void SaveAnswer(){
			Debug.Log ("Map10204 SaveAnswer()......");
			string mapInfo = "";
			PipeBoard pipeBoard = GetComponentInChildren<PipeBoard> ();
			if (pipeBoard) {
				pipeBoard.GetAnswerInfo(out mapInfo);
				SaveAnswerCommon (mapInfo);
			}
		}
		public override void HintAnswer () {
			Debug.Log ("Map10204 HintAnswer()......");
			XmlElement answerInfo = AnswerManager.GetInstance().GetLevelMapInfo();
			PipeBoard pipeBoard = GetComponentInChildren<PipeBoard> ();
			if (pipeBoard && answerInfo!=null) {
				// The answer string is one character per cell, as written by
				// PipeBoard.GetAnswerInfo.
				string answerStr = answerInfo.GetAttribute("value");
				pipeBoard.HintAnswer (answerStr);
			}
		}

		/// <summary>
		/// Consumes mapInfo four characters at a time: a type digit, then x, y and rotation decoded
		/// by GetStrToPos. A length that is not a multiple of four makes Substring throw on the
		/// short last record, and a non-digit type makes int.Parse throw.
		/// </summary>
		private void UpZipMap (string mapInfo , PipeBoard pipeBoard ,int addY){
			string param = mapInfo;
			int paramLen = 4;
			int type;
			int posX = 0;
			int posY = 0;
			int rotateFactor = 0;

			while (param.Length > 0) {
				type = int.Parse (param.Substring (0, 1)) ;
				// Type code 8 is read as an End.
				if (type == 8) 
					type = (int)GridType10208.End;

				MapManager.GetInstance().GetStrToPos(param.Substring (1, 1) , out posX);
				MapManager.GetInstance().GetStrToPos(param.Substring (2, 1) , out posY);
				MapManager.GetInstance().GetStrToPos(param.Substring (3, 1) , out rotateFactor);

				pipeBoard.CreatePipe(type , posX , posY , rotateFactor , false);
				Debug.Log ("dfdafdsafdasfsda");
				param = param.Substring (paramLen, param.Length - paramLen);
				Debug.Log ("mmmmmmmmmmmmmmmmmmmmmmmmm:" + param);
			} //截取完毕

			Debug.Log ("yyyyyyyyyyyyyyyyyyyyyyyyyyyyyyyy");
		}

		/// <summary>
		/// Only operation id 301 is handled; other ids do nothing.
		/// </summary>
		public override void DoOperate(int doId){
			//随机生成管子
			if (doId == 301) {
				PipeBoard pipeBoard = GetComponentInChildren<PipeBoard> ();
				if (pipeBoard) {
					pipeBoard.DoRadomPipe ();
				}
			}
		}
	}

}
