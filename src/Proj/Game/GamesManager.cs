/*
 * Provides two Unity singleton components that, on Start, read the current game and chapter from
 * DataManager and load a prefab through ResManager from the game's asset bundle. Each component
 * parents the resulting instance at its own local origin. GamesManagerA picks one prefab per game,
 * using a fixed path table or a path built from the chapter's prefab id. GamesManagerB switches on
 * DataManager.loadModel: it loads nothing, a per-level map prefab, or a game prefab whose
 * MapHelper then loads the map. Awake builds the path table before Start uses it, and DataManager
 * must already hold the current selection.
 */
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Manager;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Proj.Game
{
    // 按游戏预制体加载，资源加载均采用AB包
    public class GamesManagerA : Singleton<GamesManagerA>
    {
        private Dictionary<int, string> GameId_GamePrefabePath;

        protected override void Awake()
        {
            base.Awake();
            GameId_GamePrefabePath = new Dictionary<int, string>();

            // Four game ids share one prefab, and 10002 uses a prefab from another game's folder.
            // Ids not listed here use the path built in loadGame.
            GameId_GamePrefabePath.Add(10108, "G10108/Prefabs/Game10108.prefab");
            GameId_GamePrefabePath.Add(10109, "G10108/Prefabs/Game10108.prefab");
            GameId_GamePrefabePath.Add(10110, "G10108/Prefabs/Game10108.prefab");
            GameId_GamePrefabePath.Add(10111, "G10108/Prefabs/Game10108.prefab");

            GameId_GamePrefabePath.Add(10002, "G10001/Prefabs/Game10001.prefab");
        }


        void Start()
        {
            this.loadGame();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Debug.Log("GamesManagerB OnDestroy()......");
        }

        void loadGame()
        {
            GameInfomation gameInfomation = DataManager.GetInstance().currentGameInfomation;
            int gameId = gameInfomation.gameId;

            string gameName = "Game";
            gameName += gameId;
            // A child already named "Game"+id stops loading, so a prefab placed in the scene wins
            // and repeated Start calls do not stack copies.
            Transform gameFind = this.gameObject.transform.Find(gameName);
            GameObject gameItem = null;
            if (gameFind == null)
            {
                string gamePrefabPath = "G";
                if (GameId_GamePrefabePath.ContainsKey(gameId))
                {
                    GameId_GamePrefabePath.TryGetValue(gameId, out gamePrefabPath);
                }
                else
                {
                    // For example, gameId 10120 with the default chapter prefabId 10120 gives
                    // "G10120/Prefabs/Game10120.prefab".
                    gamePrefabPath += gameId;
                    gamePrefabPath += "/Prefabs/Game";
                    gamePrefabPath += DataManager.GetInstance().currentGameChapter.prefabId;
                    gamePrefabPath += ".prefab";
                }
                Debug.Log("GameManager loadGame" + gamePrefabPath);

                GameObject gamePrefab = ResManager.GetInstance().LoadRes<GameObject>(gamePrefabPath, gameInfomation.GetBunndleName(), 0);
                Debug.Log("GameManager loadGame obj:" + gamePrefab);
                // A failed load leaves the manager without a game child. SetParent with false
                // keeps local values, and the position is then zeroed.
                if (gamePrefab)
                {
                    gameItem = GameObject.Instantiate(gamePrefab);
                    if (gameItem)
                    {
                        gameItem.transform.SetParent(this.transform, false);
                        gameItem.transform.localPosition = new Vector3(0f, 0f, 0f);
                    }
                }
            }
        }
    }

    // 按关卡地图加载，资源加载均采用AB包
    public class GamesManagerB : Singleton<GamesManagerB>
    {
        private Dictionary<int, string> GameId_GamePrefabePath;

        protected override void Awake()
        {
            base.Awake();
            // The table is private and this class never fills it, so MapInfoXml mode always builds
            // its path from gameId.
            GameId_GamePrefabePath = new Dictionary<int, string>();
        }

        void Start()
        {
            Debug.Log("GamesManagerB Start()......");

            loadGame();

            Debug.Log("GamesManagerB Start()......end");
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Debug.Log("GamesManagerB OnDestroy()......");
        }

        void loadGame()
        {
            // NoLoad returns before anything is read. The two blocks below test loadModel
            // separately, and at most one of them matches.
            if (DataManager.GetInstance().loadModel == MapLoadType.NoLoad)
            {
                return;
            }

            GameInfomation gameInfomation = DataManager.GetInstance().currentGameInfomation;
            GameChapter gameChapter = DataManager.GetInstance().currentGameChapter;
            int levelIndex = DataManager.GetInstance().currentLevelIndex;
            int gameId = gameInfomation.gameId;

            if (DataManager.GetInstance().loadModel == MapLoadType.Prefabe)
            {
                Debug.Log("GamesManagerB loadGame MapLoadType.Prefabe......");
                // The map prefab is per level and uses the full chapter id. Game 10120, chapter
                // 1012003, level 5 gives "Prefabs/GLevel/10120/1012003_5.prefab".
                string gameMapPath = "Prefabs/GLevel/";
                gameMapPath += gameId;
                gameMapPath += "/";
                gameMapPath += gameChapter.chapterId;
                gameMapPath += "_";
                gameMapPath += levelIndex;
                gameMapPath += ".prefab";

                GameObject gameMapPrefab = ResManager.GetInstance().LoadRes<GameObject>(gameMapPath, gameInfomation.GetBunndleName(), 0);
                if (gameMapPrefab)
                {
                    //  先创建地图
                    GameObject gameMap = null;
                    gameMap = GameObject.Instantiate(gameMapPrefab);
                    if (gameMap)
                    {
                        gameMap.transform.SetParent(this.transform, false);
                        gameMap.transform.localPosition = new Vector3(0f, 0f, 0f);
                    }
                }
                Debug.Log("GamesManagerB loadGame MapLoadType.Prefabe......end");
            }
            
            if (DataManager.GetInstance().loadModel == MapLoadType.MapInfoXml)
            {
                Debug.Log("GamesManagerB loadGame MapLoadType.MapInfoXml......");

                string gamePrefabPath = "G";
                if (GameId_GamePrefabePath.ContainsKey(gameId))
                {
                    GameId_GamePrefabePath.TryGetValue(gameId, out gamePrefabPath);
                }
                else
                {
                    gamePrefabPath += gameId;
                    gamePrefabPath += "/Prefabs/Game";
                    gamePrefabPath += gameId;
                    gamePrefabPath += ".prefab";
                }
                GameObject gamePrefab = ResManager.GetInstance().LoadRes<GameObject>(gamePrefabPath, gameInfomation.GetBunndleName(), 0);
                if (gamePrefab)
                {
                    //  先创建地图
                    GameObject gameMap = null;
                    gameMap = GameObject.Instantiate(gamePrefab);
                    if (gameMap)
                    {
                        gameMap.transform.SetParent(this.transform, false);
                        gameMap.transform.localPosition = new Vector3(0f, 0f, 0f);

                        // LoadMap runs only after the instance is parented and placed. If the
                        // prefab has no MapHelper, GetComponent returns null and this line throws.
                        gameMap.GetComponent<MapHelper>().LoadMap();
                    }
                }
                Debug.Log("GamesManagerB loadGame MapLoadType.MapInfoXml......end");
            }
        }
    }

}
