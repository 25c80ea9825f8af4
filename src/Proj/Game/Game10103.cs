/*
 * Runs a fraction-arithmetic puzzle. A level string is parsed into numerator/denominator pairs
 * shown on MathGrid tiles, and the player picks a number, an operator and a second number to merge
 * the two into one tile. Clicks arrive through the EventGridClick event and reach AnswerByIndex.
 * It keeps the selection in m_answerBtnState, snapshots the whole number list into m_backSubject
 * before each merge, and calls CalculateSubject for the reduced result. Undo pops the latest
 * snapshot. The level is won when numA.y - 1 merges are on record and the last result equals the
 * target as a whole number.
 */
using System.Collections.Generic;
using Game.Base;
using Game.Proj.Data;
using Game.Proj.Manager;
using Game.Proj.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Proj.Game
{
    public class Game10103 : GTimePlay
    {
        /// <summary>
        /// Loaded in Awake only for game id 10103. PrepareSubject clones it once per tile when
        /// m_mathGrids starts empty.
        /// </summary>
        private GameObject m_mathGridPrefab;
        public Transform m_mathGridRoot;
        public Answer m_answer;

        public Transform m_backBoardNum;
        public Transform m_backBoardNumOper;
        public Text m_targetNum;
        public GameObject m_divZero;

        /// <summary>
        /// Operator button transforms in slot order. MergNums_clearfuhao moves the operator
        /// highlight to m_operGrid[slot - 5].
        /// </summary>
        public List<Transform> m_operGrid;

        /// <summary>
        /// One tile per number, in the same order as the pairs in m_levelInfo.sb_num, so tile i
        /// shows sb_num[2i] over sb_num[2i+1].
        /// </summary>
        public List<MathGrid> m_mathGrids;

        public GameObject m_nextBtn;
        /// <summary>
        /// Nine flags of 0 or 1: slots 0-4 are number tiles and 5-8 are operators. At most one slot
        /// of each group is set, because the clear helpers reset the whole group before selecting.
        /// </summary>
        protected List<int> m_answerBtnState;
        protected bool m_showAnswer;
        /// <summary>
        /// Stack of whole-list snapshots. Each merge appends sb_num.Count values and each undo
        /// removes that many, so its length divided by sb_num.Count is the number of merges still
        /// on record.
        /// </summary>
        protected List<int> m_backSubject;
        protected override void Awake()
        {
            base.Awake();
            // For any other game id m_mathGridPrefab stays null, and PrepareSubject then depends
            // on m_mathGrids already holding tiles.
            if(DataManager.GetInstance().currentGameInfomation.gameId==10103)
            {
                m_mathGridPrefab = ResManager.GetInstance().LoadRes<GameObject>("G10103/Prefabs/MathGridText.prefab","Assets/C_Game/G10103/Res/",(int)AssetsType.assetbundle);
            }
            if (m_backSubject ==null)
            {
                m_backSubject = new List<int>();
            }
            
            // Paired with the RemoveListener in OnDestroy, so a destroyed instance stops receiving
            // tile clicks.
            EventCenter.AddListener<int>((int)EventDefine.EventGridClick, OnGridClick);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventCenter.RemoveListener<int>((int)EventDefine.EventGridClick, OnGridClick);
        }
		
        /// <summary>
        /// Routes ids as follows: 103 calls ResetLayer, 104 undoes the last merge, and any id other
        /// than 101-104 goes to AnswerByIndex. Undo and answering are ignored unless the state is
        /// eTranWaiteAnswer.
        /// </summary>
        public void OnGridClick(int index)
        {
            Debug.Log("Game10103 OnGridClick:"+index.ToString());
            if(index==101)
            {
                int nextLevel=DataManager.GetInstance().currentLevelIndex+1;
            }
            else if(index==102)
            {
                int preLevel=DataManager.GetInstance().currentLevelIndex-1;
            }
            else if(index==103)
            {
                //拼题
                ResetLayer();
            }
            else if(index==104)
            {
                //撤销
                if (GameTranLayerState.eTranWaiteAnswer == m_gameState)
                {
                    MergNums_recoverSubject();
                }
            }
            else
            {
                //做题
                if (GameTranLayerState.eTranWaiteAnswer == m_gameState)
                {
                    AnswerByIndex(index,false);
                }
            }
        }

        protected override void InitParam()
        {
            // Loads the level table, then copies the entry for the current level index into
            // m_levelInfo, whose subject string PrepareSubject parses.
            GameLogicTran.GetInstance().loadLevelTranInfo();
            GameLogicTran.GetInstance().getLeveInfoByIndex(DataManager.GetInstance().currentLevelIndex, out m_levelInfo);
        }

        protected override void CreateUI()
        {
            if (m_nextBtn)
            {
                GameChapter tempChapter = DataManager.GetInstance().currentGameChapter;
                int levelIndex = DataManager.GetInstance().currentLevelIndex;
                int maxLevel = GameSaveDataManager.GetInstance().getMaxPassLevel(tempChapter);
                // The next button stays touchable only when the current level index is no higher
                // than the highest passed level of this chapter. Otherwise it is locked and tinted
                // grey (100/255 per channel).
                if (levelIndex > maxLevel)
                {
                    m_nextBtn.GetComponent<ButtonClick>().m_canTouch = false;
                    m_nextBtn.GetComponentInChildren<Image>().color = new Color(100f / 255f, 100f / 255f, 100f / 255f, 1);
                }
                else
                {
                    m_nextBtn.GetComponent<ButtonClick>().m_canTouch = true;
                    m_nextBtn.GetComponentInChildren<Image>().color = new Color(0f / 255f, 0f / 255f, 0f / 255f, 1);
                }
            }
        }
        protected override void ShowOperLayerEnter(GameTranLayerState gameTranLayerState)
        {
            // Only a fresh entry hides both highlight boards and drops the undo history. Every
            // call goes on to PrepareSubject, which rebuilds the numbers from the level string.
            if (gameTranLayerState == GameTranLayerState.eTranEnter)
            {
                m_gameState = gameTranLayerState;
                if (m_backBoardNum)
                {
                    m_backBoardNum.gameObject.SetActive(false);
                }
                if (m_backBoardNumOper)
                {
                    m_backBoardNumOper.gameObject.SetActive(false);
                }
                m_backSubject.Clear();
            }
            PrepareSubject();
        }

        protected override void PrepareSubject()
        {
            // Re-parsing discards any merged values and sets numA.y to the tile count. numA.x is
            // the target shown in m_targetNum and checked for the win.
            AnalyzeSubject(m_levelInfo.subject, out m_levelInfo.sb_num);
            m_levelInfo.numA.y = m_levelInfo.sb_num.Count/2;
            if (m_targetNum)
            {
                m_targetNum.text = string.Format("{0}", (int)m_levelInfo.numA.x);
                m_targetNum.GetComponent<Animation>().Stop();
                m_targetNum.GetComponent<Animation>().Play("Scale");
            }
            if (m_mathGrids==null)
            {
                m_mathGrids=new List<MathGrid>();
            }
            // Tiles are created only on the first preparation and reused afterwards. SetNumInfo
            // reactivates any tile that an earlier merge hid.
            if (m_mathGrids.Count <= 0)
            {
                for (int i = 0; i < (int)(m_levelInfo.numA.y); i++)
                {
                    GameObject obj = GameObject.Instantiate(m_mathGridPrefab);
                    obj.transform.SetParent(m_mathGridRoot,false);
                    m_mathGrids.Add(obj.GetComponent<MathGrid>());
                    // Touch ids start at 1085, so AnswerByIndex maps tile i back to number slot i.
                    obj.GetComponent<MathGrid>().SetTouchIndex(1085+i);
                }
            }

            // Spreads the tiles symmetrically around x = 0 for two, three or four numbers. Any
            // other combination of counts leaves positions and values untouched.
            if (m_mathGrids.Count == 2 && m_levelInfo.sb_num.Count == 4)
            {
                Vector3 pos = m_mathGrids[0].gameObject.transform.localPosition;
                pos.x = -110f;
                m_mathGrids[0].gameObject.transform.localPosition = pos;

                pos = m_mathGrids[1].gameObject.transform.localPosition;
                pos.x = 110f;
                m_mathGrids[1].gameObject.transform.localPosition = pos;

                m_mathGrids[0].SetNumInfo(m_levelInfo.sb_num[0], m_levelInfo.sb_num[1]);
                m_mathGrids[1].SetNumInfo(m_levelInfo.sb_num[2], m_levelInfo.sb_num[3]);
            }
            else if (m_mathGrids.Count == 3 && m_levelInfo.sb_num.Count == 6)
            {
                Vector3 pos = m_mathGrids[0].gameObject.transform.localPosition;
                pos.x = -170f;
                m_mathGrids[0].gameObject.transform.localPosition = pos;

                pos = m_mathGrids[1].gameObject.transform.localPosition;
                pos.x = 0f;
                m_mathGrids[1].gameObject.transform.localPosition = pos;

                pos = m_mathGrids[2].gameObject.transform.localPosition;
                pos.x = 170f;
                m_mathGrids[2].gameObject.transform.localPosition = pos;

                m_mathGrids[0].SetNumInfo(m_levelInfo.sb_num[0], m_levelInfo.sb_num[1]);
                m_mathGrids[1].SetNumInfo(m_levelInfo.sb_num[2], m_levelInfo.sb_num[3]);
                m_mathGrids[2].SetNumInfo(m_levelInfo.sb_num[4], m_levelInfo.sb_num[5]);
            }
            else if (m_mathGrids.Count == 4 && m_levelInfo.sb_num.Count == 8)
            {
                Vector3 pos = m_mathGrids[0].gameObject.transform.localPosition;
                pos.x = -240f;
                m_mathGrids[0].gameObject.transform.localPosition = pos;

                pos = m_mathGrids[1].gameObject.transform.localPosition;
                pos.x = -80f;
                m_mathGrids[1].gameObject.transform.localPosition = pos;

                pos = m_mathGrids[2].gameObject.transform.localPosition;
                pos.x = 80f;
                m_mathGrids[2].gameObject.transform.localPosition = pos;

                pos = m_mathGrids[3].gameObject.transform.localPosition;
                pos.x = 240f;
                m_mathGrids[3].gameObject.transform.localPosition = pos;

                m_mathGrids[0].SetNumInfo(m_levelInfo.sb_num[0], m_levelInfo.sb_num[1]);
                m_mathGrids[1].SetNumInfo(m_levelInfo.sb_num[2], m_levelInfo.sb_num[3]);
                m_mathGrids[2].SetNumInfo(m_levelInfo.sb_num[4], m_levelInfo.sb_num[5]);
                m_mathGrids[3].SetNumInfo(m_levelInfo.sb_num[6], m_levelInfo.sb_num[7]);
            }
            if (m_answerBtnState==null)
            {
                m_answerBtnState=new List<int>();
            }
            m_answerBtnState.Clear();
            // Every attempt starts with all nine slots unselected.
            for (int i = 0; i < 9; i++)
            {
                m_answerBtnState.Add(0);
            }
            if (m_divZero)
            {
                m_divZero.SetActive(false);
            }
            m_showAnswer = false;
            // An empty string clears any hint from a previous attempt, so HintGame can show one
            // again.
            m_answer.ShowAnswer("");
            Singleton<SoundManager>.instance.PlaySound("Grid");
            // Input is accepted only after this state is set, since AnswerByIndex returns outside
            // eTranWaiteAnswer.
            m_gameState = GameTranLayerState.eTranWaiteAnswer;
        }

        //通过index找到对应的点击点，
        //0-4是题，
        //5-8是符号，
        //如果有题是选中状态，并且符号是选中状态，允许做题
        //做题完，看输赢
        private void AnswerByIndex(int index, bool autoAnswer)
        {
            if (m_gameState != GameTranLayerState.eTranWaiteAnswer)
            {
                return;
            }
            // Maps the event id to a slot: 1085-1089 give number slots 0-4 and 1080-1083 give
            // operator slots 5-8. Any other id leaves slot 0.
            int operIndex = 0;
            if (index == 1085)
            {
                operIndex = 0;
            }
            else if (index == 1086)
            {
                operIndex = 1;
            }
            else if (index == 1087)
            {
                operIndex = 2;
            }
            else if (index == 1088)
            {
                operIndex = 3;
            }
            else if (index == 1089)
            {
                operIndex = 4;
            }
            else if (index == 1080)
            {
                operIndex = 5;
            }
            else if (index == 1081)
            {
                operIndex = 6;
            }
            else if (index == 1082)
            {
                operIndex = 7;
            }
            else if (index == 1083)
            {
                operIndex = 8;
            }
            Singleton<SoundManager>.instance.PlaySound("Grid");
            // Clicking a slot that is already selected only deselects it and hides its highlight
            // board, with no arithmetic.
            if (m_answerBtnState[operIndex] == 1)
            {
                if (operIndex <= 4)
                {
                    m_backBoardNum.gameObject.SetActive(false);
                }
                else
                {
                	m_backBoardNumOper.gameObject.SetActive(false);
                }
                m_answerBtnState[operIndex] = 0;
                return;
            }

            if (operIndex <= 4)
            {
                // A denominator of 0 marks a tile consumed by an earlier merge, so clicks on it
                // are ignored.
                if (m_levelInfo.sb_num[2 * operIndex + 1] == 0)
                {
                    return;
                }
                // Unless both a number and an operator are already chosen, this click just becomes
                // the selected number, replacing any earlier one. A second number triggers a merge
                // only after an operator is picked.
                int selOperCount = m_answerBtnState[7] + m_answerBtnState[8] + m_answerBtnState[5] + m_answerBtnState[6];
                int selNumCount = m_answerBtnState[0] + m_answerBtnState[1] + m_answerBtnState[2] + m_answerBtnState[3] + m_answerBtnState[4];
                bool bCheckNum = true;
                if (selOperCount > 0 && selNumCount > 0)
                {
                    bCheckNum = false;
                }
                if (bCheckNum)
                {
                    MergNums_clearNumSel(operIndex);
                    return;
                }
                // The first selected number is the left operand and the clicked tile is the right
                // one. Slots 5-8 map to caltype 0-3 (add, multiply, subtract, divide) in
                // CalculateSubject.
                int preSelNum = -1;
                int preSelOper = -1;
                for (int i = 0; i < 5; i++)
                {
                    if (m_answerBtnState[i] > 0)
                    {
                        preSelNum = i;
                        break;
                    }
                }
                // preSelOper is the operator as 0-3 (slots 5-8); 3 is divide, which CalculateSubject
                // also uses.
                for (int i = 0; i < 4; i++)
                {
                    if (m_answerBtnState[5 + i] > 0)
                    {
                        preSelOper = i;
                        break;
                    }
                }
                if (preSelNum >= 0 && preSelOper >= 0)
                {
                    int preNumer_Value=m_levelInfo.sb_num[preSelNum * 2];
                    int preDeno_Value=m_levelInfo.sb_num[preSelNum * 2 + 1];
                    int selNumer_Value=m_levelInfo.sb_num[operIndex * 2];
                    // Division by a zero numerator is turned away before any snapshot is taken, so
                    // the numbers and undo history stay as they were. Both selections are cleared
                    // and the warning is shown.
                    if (selNumer_Value == 0&&preSelOper==3)
                    {
                        MergNums_clearNumSel(-1);
                        MergNums_clearfuhao(-1);
                        Singleton<SoundManager>.instance.PlaySound("Zero");
                        MergNums_showDivZero();
                        return;
                    }
                    int selDeno_Value=m_levelInfo.sb_num[operIndex * 2 + 1];

                    // The snapshot has to be taken before CalculateSubject changes the values, so
                    // that undo restores the list as it was before this merge.
                    MergNums_backSubject();
                    CalculateSubject(ref preNumer_Value, ref preDeno_Value, 
                        ref selNumer_Value, ref selDeno_Value, preSelOper);
                    // The result goes into the left tile. The right tile comes back as 0/0, which
                    // SetNumInfo hides and later clicks ignore.
                    m_levelInfo.sb_num[preSelNum * 2]=preNumer_Value;
                    m_levelInfo.sb_num[preSelNum * 2 + 1] = preDeno_Value;
                    m_levelInfo.sb_num[operIndex * 2] = selNumer_Value;
                    m_levelInfo.sb_num[operIndex * 2 + 1] = selDeno_Value;
                    m_mathGrids[preSelNum].SetNumInfo(preNumer_Value, preDeno_Value);
                    m_mathGrids[operIndex].SetNumInfo(selNumer_Value, selDeno_Value);
                    MergNums_clearNumSel(-1);
                    MergNums_clearfuhao(-1);

                    //游戏结束
                    if (m_backSubject.Count >= m_levelInfo.numA.y *2*(m_levelInfo.numA.y-1) && preNumer_Value == m_levelInfo.numA.x && preDeno_Value == 1)
                    {
                        // Each snapshot holds 2 * numA.y values, so with four numbers three merges
                        // leave 3 * 8 = 24 entries, equal to 4 * 2 * (4 - 1). The surviving left
                        // value must also equal the target with denominator 1, so for a target of
                        // 24, 48/2 would already be reduced to 24/1 and pass.
                        CheckLevelWin();
                        return;
                    }
                }
            }
            else
            {
                // An operator click selects that operator and replaces any earlier one, while the
                // number selection is kept.
                MergNums_clearfuhao(operIndex);
            }
        }

        /// <summary>
        /// 判断本关是否胜利
        /// </summary>
        protected override bool CheckLevelWin()
        {
            gameState = GameTranLayerState.eTranGameWaitChange;
            // Records the current level as passed for the current chapter, then hands the ending
            // to DelayEnd with eTranLevelPass. The method always returns true.
            GameSaveDataManager.DetailData saveGameData = new GameSaveDataManager.DetailData();
            saveGameData.levelId = DataManager.GetInstance().currentLevelIndex;
            GameSaveDataManager.GetInstance().doLevelPassDetail(DataManager.GetInstance().currentGameChapter, saveGameData, true);
            DelayEnd((int)GameTranLayerState.eTranLevelPass);
            return true;
        }

        protected override void HintGame()
        {
            // A hint is charged and shown at most once per attempt, since HasAnswer stays true
            // until PrepareSubject clears the text.
            if (!m_answer.HasAnswer())
            {
                string tips = m_levelInfo.answer;
                // When the level answer has no "=" or starts with one, the target is appended. For
                // example, 8*3 with target 24 becomes 8*3=24.
                if (tips.IndexOf("=") <= 0)
                {
                    tips = m_levelInfo.answer + "=" + m_levelInfo.numA.x.ToString();
                }
                m_answer.ShowAnswer(tips);
                DataManager.GetInstance().doHint();
                EventCenter.Broadcast((int)EventDefine.EventRefreshCoin);
            }
        }

        //清除分子分母选中状态
        //selIndex>=0 选择一个分子分母
        private void MergNums_clearNumSel(int selIndex)
        {
            // Every number slot is cleared first, which keeps at most one number marked.
            m_answerBtnState[0] = 0;
            m_answerBtnState[1] = 0;
            m_answerBtnState[2] = 0;
            m_answerBtnState[3] = 0;
            m_answerBtnState[4] = 0;
            if (m_backBoardNum)
            {
                m_backBoardNum.gameObject.SetActive(false);
            }
            if (selIndex >= 0)
            {
                // Moves the highlight board onto the chosen tile and marks that slot selected.
                m_backBoardNum.gameObject.SetActive(true);
                m_backBoardNum.transform.localPosition = m_mathGrids[selIndex].gameObject.transform.localPosition;
                m_answerBtnState[selIndex] = 1;
            }
        }

        //清除符号选中状态
        //selIndex<0 清除所有
        //selIndex>4 只选中一个
        protected virtual void MergNums_clearfuhao(int selIndex)
        {
            m_answerBtnState[5] = 0;
            m_answerBtnState[6] = 0;
            m_answerBtnState[7] = 0;
            m_answerBtnState[8] = 0;
            if (m_backBoardNumOper)
            {
                m_backBoardNumOper.gameObject.SetActive(false);
            }
            // Only slots 5-8 with a matching entry in m_operGrid get selected. A negative or
            // number slot leaves all operators cleared.
            if (m_backBoardNumOper && selIndex > 4&&selIndex-5< m_operGrid.Count)
            {
                m_backBoardNumOper.gameObject.SetActive(true);
                m_backBoardNumOper.gameObject.transform.localPosition = m_operGrid[selIndex - 5].localPosition;
                m_answerBtnState[selIndex] = 1;
            }
        }

        //备份本次操作
        private void MergNums_backSubject()
        {
            if (m_backSubject ==null)
            {
                m_backSubject =new List<int>();
            }
            // Appends a full copy of the pairs rather than a difference, so one undo can restore
            // the whole list.
            for (int i = 0; i < m_levelInfo.sb_num.Count; i++)
            {
                m_backSubject.Add(m_levelInfo.sb_num[i]);
            }
        }

        //恢复上一次操作
        private void MergNums_recoverSubject()
        {
            if (m_backSubject ==null)
            {
                m_backSubject =new List<int>();
            }
            // Pops sb_num.Count values off the end of the stack into sb_num from its last position
            // backwards, restoring the list from before the latest merge. With no history, nothing
            // changes.
            for (int i = 0; i < m_levelInfo.sb_num.Count; i++)
            {
                if (m_backSubject.Count <= 0)
                {
                    break;
                }
                m_levelInfo.sb_num[m_levelInfo.sb_num.Count - 1 - i] = m_backSubject[m_backSubject.Count - 1];
                m_backSubject.RemoveAt(m_backSubject.Count - 1);
            }
            // Redraws every tile. A tile consumed by the undone merge gets its values back, and
            // SetNumInfo shows it again.
            if (m_levelInfo.sb_num.Count == 8)
            {
                m_mathGrids[0].SetNumInfo(m_levelInfo.sb_num[0], m_levelInfo.sb_num[1]);
                m_mathGrids[1].SetNumInfo(m_levelInfo.sb_num[2], m_levelInfo.sb_num[3]);
                m_mathGrids[2].SetNumInfo(m_levelInfo.sb_num[4], m_levelInfo.sb_num[5]);
                m_mathGrids[3].SetNumInfo(m_levelInfo.sb_num[6], m_levelInfo.sb_num[7]);
            }
            else if (m_levelInfo.sb_num.Count == 6)
            {
                m_mathGrids[0].SetNumInfo(m_levelInfo.sb_num[0], m_levelInfo.sb_num[1]);
                m_mathGrids[1].SetNumInfo(m_levelInfo.sb_num[2], m_levelInfo.sb_num[3]);
                m_mathGrids[2].SetNumInfo(m_levelInfo.sb_num[4], m_levelInfo.sb_num[5]);
            }
            else if (m_levelInfo.sb_num.Count == 4)
            {
                m_mathGrids[0].SetNumInfo(m_levelInfo.sb_num[0], m_levelInfo.sb_num[1]);
                m_mathGrids[1].SetNumInfo(m_levelInfo.sb_num[2], m_levelInfo.sb_num[3]);
            }
            // Selections are dropped, since the tiles they point at may hold different values
            // after the restore.
            MergNums_clearNumSel(-1);
            MergNums_clearfuhao(-1);
        }

        //除0报错
        private void MergNums_showDivZero()
        {
            if (m_divZero)
            {
                m_divZero.SetActive(true);
                Animation anim = m_divZero.GetComponent<Animation>();
                if (anim)
                {
                    anim.Play("divzero");
                }
                Singleton<SoundManager>.instance.PlaySound("Connect");
            }
        }

        /// <summary>
        /// Turns a comma-separated list into pairs, each with denominator 1. Only tokens followed
        /// by a comma are read, and reading stops after five tokens. For example, "3,4,6,8," gives
        /// [3,1,4,1,6,1,8,1]. A non-numeric token makes int.Parse throw.
        /// </summary>
        protected void AnalyzeSubject(string subjectStr, out List<int> subject)
        {
            string tempSubjectStr = subjectStr;
            int splitIndex = tempSubjectStr.IndexOf(",");
            string partSubjectStr;
            int maxReadIndex = 0;
            subject = new List<int>();
            while (splitIndex >= 0)
            {
                partSubjectStr = tempSubjectStr.Substring(0, splitIndex);
                subject.Add(int.Parse(partSubjectStr));
                subject.Add(1);
                tempSubjectStr = tempSubjectStr.Substring(splitIndex + 1, tempSubjectStr.Length - splitIndex - 1);
                splitIndex = tempSubjectStr.IndexOf(",");
                maxReadIndex++;
                if (maxReadIndex > 4)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Combines fraction v1_0/v1_1 with v2_0/v2_1 in place: caltype 0 adds, 1 multiplies, 2
        /// subtracts v2 from v1, and 3 divides v1 by v2. The result lands in v1 and v2 is zeroed.
        /// If either denominator is already 0, nothing changes.
        /// </summary>
        private void CalculateSubject(ref int v1_0,ref int  v1_1, ref int v2_0,ref int v2_1, int caltype)
        {
            if (v1_1 == 0 || v2_1 == 0)
            {
                return;
            }
            if (caltype == 0)
            {
                // Cross-multiplies onto a common denominator. For example, 1/2 + 1/3 gives (1*3 +
                // 1*2)/(3*2) = 5/6.
                v1_0 = v1_0 * v2_1 + v2_0 * v1_1;
                v1_1 = v2_1 * v1_1;
            }
            else if (caltype == 1)
            {
                v1_0 = v1_0 * v2_0;
                v1_1 = v1_1 * v2_1;
            }
            else if (caltype == 2)
            {
                v1_0 = v1_0 * v2_1 - v2_0 * v1_1;
                v1_1 = v2_1 * v1_1;
            }
            else if (caltype == 3)
            {
                // Multiplies by the reciprocal of v2, so v2_0 becomes the new denominator.
                // AnswerByIndex refuses a zero v2_0 before calling.
                v1_0 = v1_0 * v2_1;
                v1_1 = v1_1 * v2_0;
            }
            v2_1 = 0;
            v2_0 = 0;
            // Normalises zero and sign: 0/n becomes 0/1, and a negative denominator moves its sign
            // to the numerator, so 3/-4 becomes -3/4.
            if (v1_0 == 0)
            {
                v1_1 = 1;
            }
            if (v1_1 < 0)
            {
                v1_0 = v1_0 * -1;
                v1_1 = Mathf.Abs(v1_1);
            }
            // Reduction runs only when the denominator is above 1.
            if (v1_1 > 1)
            {
                if (v1_0 == v1_1)
                {
                    v1_0 = 1;
                    v1_1 = 1;
                    return;
                }
                // Divisors are scanned downward from the smaller absolute value, so the first one
                // that divides both is their greatest common divisor and leaves the pair in lowest
                // terms. For example, 6/4 fails at 4 and 3, divides at 2 and ends as 3/2, while
                // 8/4 divides at 4 and becomes 2/1. The outer loop runs this scan once.
                int maxDivisor;
                if (Mathf.Abs(v1_0) > Mathf.Abs(v1_1))
                {
                    maxDivisor = Mathf.Abs(v1_1);
                }
                else
                {
                    maxDivisor = Mathf.Abs(v1_0);
                }
                bool quit = false;
                int n = 0;
                while (!quit)
                {
                    n++;
                    if (n > 100)
                    {
                        break;
                    }
                    for (int i = maxDivisor; i > 1; i--)
                    {
                        // Divisibility is tested by comparing each float quotient with its floor,
                        // with Mathf.Approximately absorbing rounding.
                        float denoQuotient = v1_1 * 1f / i;
                        int denoFloor = Mathf.FloorToInt(v1_1 * 1f / i);
                        float numerQuotient = v1_0 * 1f / i;
                        int numerFloor = Mathf.FloorToInt(v1_0 * 1f / i);
                        if (Mathf.Approximately(denoQuotient - denoFloor, 0f) && Mathf.Approximately(numerQuotient - numerFloor, 0f))
                        {
                            v1_1 = denoFloor;
                            v1_0 = numerFloor;
                            maxDivisor = v1_0 > v1_1 ? v1_1 : v1_0;
                        }
                    }
                    quit = true;
                }
            }
        }
    }
}
