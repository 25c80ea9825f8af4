/*
 * Shows the back button at Start only if the static m_isMainUIOn is set. It loads the Main scene
 * when EventGridClick carries 99.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Game.Base;

namespace Game.Proj.UI
{
    // 返回按钮
    public class BackToMain : MonoBehaviour
    {
        /// <summary>
        /// Static, so shared by all instances; it is read only in Start, so later changes do not
        /// toggle a live button.
        /// </summary>
        public static bool m_isMainUIOn = false;

        private void Awake()
        {
            // The listener outlives the SetActive(false) in Start, so a hidden button still reacts
            // to 99.
            EventCenter.AddListener<int>((int)EventDefine.EventGridClick, GridClick);
        }
        private void Start()
        {
            gameObject.SetActive(m_isMainUIOn);
        }

        private void OnDestroy()
        {
            Debug.Log("MainUI OnDestroy......");
            EventCenter.RemoveListener<int>((int)EventDefine.EventGridClick, GridClick);
        }

        private void GridClick(int clickIndex)
        {
            Debug.Log("MainUI GridClick:" + clickIndex);
            if (clickIndex == 99) // 点击了返回
            {
                SceneManager.LoadScene("Main");
            }
        }
    }
}
