/*
 * Copies the game, chapter, level, map load mode and board prefab id set on this component into
 * the DataManager singleton, making them the current selection that other code reads.
 */
using Game.Base;
using UnityEngine;

namespace Game.Proj.Game
{
    using global::Game.Proj.Data;
    using global::Game.Proj.Manager;

    public class GameSelect : MonoBehaviour
    {
        public int gameId = 10001;
        public int chapterId = 1;
        public int levelId = 1;
        public MapLoadType mapModel;
        public string boardPrefabeId;

        public void SetGameInfo()
        {
            GameInfomation gameInfo = DataManager.GetInstance().getGameInfomationById(this.gameId);
            // The inspector chapterId is one-based, so a value of 1 asks getChapteById for 0.
            GameChapter gameChapter = gameInfo.getChapteById(this.chapterId-1);
            DataManager.GetInstance().currentGameInfomation = gameInfo;
            DataManager.GetInstance().currentGameChapter = gameChapter;
            DataManager.GetInstance().currentLevelIndex = levelId;
            DataManager.GetInstance().loadModel = this.mapModel;
            DataManager.GetInstance().boardPrefabeId = this.boardPrefabeId;
        }
    }
}
