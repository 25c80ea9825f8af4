/*
 * Listens for the shared start-menu click event and, on the back code 999, leaves the current
 * screen: games with ids 10208 to 10212 return to the Menu_Brain_Math24 scene, while any other
 * game, or no current game, returns to Start_Math24.
 */
using Game.Base;
using Game.Proj.Manager;
using Game.Proj.UI;
using Game.Proj.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Proj
{
    public class BackToMain : MonoBehaviour
    {
        private void Awake()
        {
            EventCenter.AddListener<int>((int)EventDefine.EventStartGameMenu, MenuClick);
        }

        void OnDestroy()
        {
            Debug.Log("Level_Math24 OnDestroy......");
            // Removing the listener here stops the event center from calling MenuClick after this
            // object has been destroyed.
            EventCenter.RemoveListener<int>((int)EventDefine.EventStartGameMenu, MenuClick);
        }

        private void MenuClick(int clickIndex)
        {
            Debug.Log("BackToMain MenuClick:" + clickIndex.ToString());
            // Only the back code 999 is acted on; every other index is ignored by this component.
            if (clickIndex == 999)
            {
                if (DataManager.GetInstance().currentGameInfomation != null)
                {
                    var gameId = DataManager.GetInstance().currentGameInfomation.gameId;
                    if (gameId >= 10208 && gameId <= 10212)
                    {
                        Singleton<SceneController>.instance.DirectLoadScene("Menu_Brain_Math24", false);
                        return;
                    }
                }

                Singleton<SceneController>.instance.DirectLoadScene("Start_Math24", false);
            }
        }
    }
}
