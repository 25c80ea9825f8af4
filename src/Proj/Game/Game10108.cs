/*
 * Plays the same fraction-merging puzzle as Game10103, reusing its click handling, merging, undo
 * and win check, but with a different scene layout. It changes three steps: the next-button lock
 * is shown on a separate icon, the subject is loaded into grids already placed in the scene, and
 * the operator highlight is rotated to suit each button. PrepareSubject still has to rebuild the
 * nine selection flags and set eTranWaiteAnswer, because AnswerByIndex ignores input until then.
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
    public class Game10108 : Game10103
    {
        /// <summary>
        /// Icon tinted instead of the button image: faded when locked, full opacity when open.
        /// </summary>
        public Image m_nextIcon;
        protected override void CreateUI()
        {
            if(m_nextBtn)
            {
                GameChapter tempChapter=DataManager.GetInstance().currentGameChapter;
                int levelIndex=DataManager.GetInstance().currentLevelIndex;
                int maxLevel=GameSaveDataManager.GetInstance().getMaxPassLevel(tempChapter);
                // Same lock rule as the base: the button is disabled only when the current level
                // is above the highest cleared level in this chapter.
                if(levelIndex>maxLevel)
                {
                    m_nextBtn.GetComponent<ButtonClick>().m_canTouch = false;
                    m_nextIcon.color = new Color(241f / 255f, 31f / 255f, 31f / 255f,0.2f);
                }
                else
                {   
                    m_nextBtn.GetComponent<ButtonClick>().m_canTouch = true;
                    m_nextIcon.color = new Color(241f / 255f, 31f / 255f, 31f / 255f, 1f);
                }
            }
        }
        /// <summary>
        /// Unlike the base, creates no grids and sets no positions; it fills only four grids
        /// already placed in the scene when the level has four numbers.
        /// </summary>
        protected override void PrepareSubject()
        {
            AnalyzeSubject(m_levelInfo.subject, out m_levelInfo.sb_num);
            // The win check needs m_backSubject.Count >= y*2*(y-1); with four numbers y = 4, so 24
            // ints, which is three merges of 8-int snapshots.
            m_levelInfo.numA.y = m_levelInfo.sb_num.Count / 2;
            if (m_targetNum)
            {
                // Unlike the base, the Scale animation is not replayed here.
                m_targetNum.text = string.Format("{0}", (int)m_levelInfo.numA.x);
            }
            
			// m_mathGrids must already be filled from the scene, because nothing is created here;
			// if it is null or its size differs, sb_num is parsed but the grids keep their old
			// values.
			if(m_mathGrids!=null&&m_mathGrids.Count==4 && m_levelInfo.sb_num.Count == 8)
			{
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
            // The flags are rebuilt each time, so no selection carries over from the last attempt.
            for (int i = 0; i < 9; i++)
            {
                m_answerBtnState.Add(0);
            }
            if (m_divZero)
            {
                m_divZero.SetActive(false);
            }
            m_showAnswer = false;
            m_answer.ShowAnswer("");
            Singleton<SoundManager>.instance.PlaySound("Grid");
            m_gameState = GameTranLayerState.eTranWaiteAnswer;
        }

        /// <summary>
        /// Like the base version, a negative index or 0-4 only clears all four operator flags; for
        /// example, 6 selects m_operGrid[1].
        /// </summary>
        protected override void MergNums_clearfuhao(int selIndex)
        {
            m_answerBtnState[5] = 0;
            m_answerBtnState[6] = 0;
            m_answerBtnState[7] = 0;
            m_answerBtnState[8] = 0;
            if (m_backBoardNumOper)
            {
                m_backBoardNumOper.gameObject.SetActive(false);
            }
            if (m_backBoardNumOper && selIndex > 4 && selIndex - 5 < m_operGrid.Count)
            {
                m_backBoardNumOper.gameObject.SetActive(true);
                m_backBoardNumOper.gameObject.transform.localPosition = m_operGrid[selIndex - 5].localPosition;
                // Operator slots 5 and 7 keep the highlight upright; 6 and 8 turn it 90 degrees to
                // fit those buttons.
                if (selIndex == 5 || selIndex == 7)
                {
                    m_backBoardNumOper.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
                }
                else
                {
                    m_backBoardNumOper.gameObject.transform.localRotation = Quaternion.Euler(0, 0, 90);
                }
                m_answerBtnState[selIndex] = 1;
            }
        }
    }
}
