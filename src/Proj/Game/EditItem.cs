/*
 * Toolbar controller on top of EditCommon that turns integer edit events into actions. EditEvent
 * is registered on EventCenter in Awake and removed in OnDestroy. It sends codes 200 to 204 to the
 * mode switch and to the mapHelper save, load, answer and hint calls, codes 301 to 399 to
 * mapHelper.DoOperate, and any other code to Select. Start pairs createId with createItems into a
 * dictionary and selects the first id. Select records PrefabeId, moves selectBoard and shows only
 * the chosen item's Select child.
 */
using System.Collections.Generic;
using Game.Base;
using UnityEngine;
using Game.Proj.Manager;
using Game.Proj.UI;

namespace Game.Proj.Game
{
    // 右下角工具栏
    public class EditItem : EditCommon
    {
        /// <summary>
        /// This holds the last id passed to Select, even one with no matching toolbar item. It
        /// stays 0 until Select is first called.
        /// </summary>
        public int PrefabeId { get; set; }

        public GameObject selectBoard; //背板

        public GameObject operateBoard; //key-value 操作版

        public List<int> createId; //行为id

        public List<Transform> createItems;  //创建元素prefab画布

        public MapHelper mapHelper;

        /// <summary>
        /// The dictionary is only created in Start, so Select needs Start to have run first.
        /// </summary>
        Dictionary<int, Transform> createItemsDic; //key：initchoice，value：createItem

        public static EditItem Editinstance()
        {
            // This cast fails if the singleton instance is not an EditItem.
            return (EditItem)instance;
        }

        protected override void Awake()
        {
            base.Awake();
            EventCenter.AddListener<int>((int)EventDefine.EventEdit, EditEvent);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removal passes the same method group, so it matches the delegate added in Awake.
            EventCenter.RemoveListener<int>((int)EventDefine.EventEdit, EditEvent);
        }

        public void EditEvent(int eventId)
        {
            // isEvent stops a fixed code from also being treated as an operation or a selection.
            bool isEvent = false;
            switch (eventId)
            {
                case 200:
                    {
                        GameStateChange();
                        isEvent = true;
                    }
                    break;
                case 201:
                    {
                        SaveMap();
                        isEvent = true;
                    }
                    break;
                case 202:
                    {
                        LoadMap();
                        isEvent = true;
                    }
                    break;
                case 203:
                    {
                        SaveAnswer();
                        isEvent = true;
                    }
                    break;
                case 204:
                    {
                        HintAnswer();
                        isEvent = true;
                    }
                    break;
            }
            if (isEvent)
            {
                return;
            }

            // The bounds are exclusive. For example, 350 goes to DoOperate, while 300, 400 and 205
            // all go to Select.
            if (eventId > 300 && eventId < 400)
            {
                //操作
                mapHelper.DoOperate(eventId);
            }
            else
            {
                //选择
                Select(eventId);
            }
        }

        protected override void Start()
        {
            Debug.Log("EditItem Start......");
            base.Start();

            createItemsDic = new Dictionary<int, Transform>();
            // The items are paired by position, so the two lists must be the same length. A
            // duplicate id throws on Add.
            if (createItems != null && createId != null && createItems.Count == createId.Count && createId.Count > 0)
            {
                for (int i = 0; i < createId.Count; ++i)
                {
                    createItemsDic.Add(createId[i], createItems[i]);
                }

                //默认选择第一个
                Select(createId[0]);
            }
        }

        //选择方格
        public void Select(int index)
        {
            PrefabeId = index;
            Transform _item;
            // An unknown id still becomes PrefabeId, but the highlight is left as it was.
            createItemsDic.TryGetValue(PrefabeId, out _item);

            Debug.Log("EditItem Select index:" + index.ToString());
            if (selectBoard && _item)
            {
                selectBoard.transform.localPosition = _item.localPosition;

                Debug.Log("EditItem Select localPosition:" + _item.localPosition.ToString());
            }

            if (_item)
            {
                foreach (KeyValuePair<int, Transform> element in createItemsDic)
                {
                    // Find looks for a direct child named Select on each item. Items without one
                    // are skipped.
                    Transform image = element.Value.Find("Select");
                    if (image != null)
                    {
                        // Only the chosen item's Select child is shown, and every other item's is
                        // hidden.
                        image.gameObject.SetActive((element.Value == _item) ? true : false);
                    }
                }
            }   
        }

        public void SaveMap()
        {
            // Each map call is skipped while mapHelper is unassigned.
            if (mapHelper)
            {
                mapHelper.SaveMap();
            }
        }

        public void LoadMap()
        {
            if (mapHelper)
            {
                mapHelper.LoadMap();
            }
        }

        public void SaveAnswer()
        {
            if (mapHelper)
            {
                mapHelper.SaveAnswer();
            }
        }

        public void HintAnswer()
        {
            if (mapHelper)
            {
                mapHelper.HintAnswer();
            }
        }

        //保存、编辑、游戏模式切换
        public override void GameStateChange()
        {
            base.GameStateChange();
            if (mapHelper)
            {
                // mapHelper receives the new state value after the base toggle.
                mapHelper.GameState(gameMode);
            }
        }
    }
}
