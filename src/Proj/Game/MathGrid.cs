/*
 * Draws one number tile from a numerator and denominator. A denominator of 0 hides the whole tile,
 * 1 shows only the numerator centred, and any other value stacks the numerator over a line over
 * the denominator. A negative numerator adds a minus sign placed by digit count. SetTouchIndex
 * gives the tile's button the id it reports when pressed.
 */
using Game.Base;
using Game.Proj.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Proj.Game
{
    public class MathGrid : MonoBehaviour
    {
        public ButtonDown m_buttonDown;
        public NumImage m_fenzi;
        public NumImage m_fenmu;
        /// <summary>
        /// Vertical distance from the tile centre to the numerator and to the denominator when a
        /// fraction line is drawn.
        /// </summary>
        public float m_addY=40;
        public GameObject m_centerLine;
        public GameObject m_fuhao;

        public virtual void SetNumInfo(int fenzi, int fenmu)
        {
            // Every part is hidden first, so a reused tile keeps no leftover denominator, line or
            // minus sign.
            gameObject.SetActive(true);
            Vector3 pos = Vector3.zero;
            if (m_fenzi)
            {
                m_fenzi.gameObject.SetActive(false);
            }
            if (m_fenmu)
            {
                m_fenmu.gameObject.SetActive(false);
            }
            if (m_centerLine)
            {
                m_centerLine.SetActive(false);
            }
            if (m_fuhao)
            {
                m_fuhao.SetActive(false);
            }
            if (fenmu == 0)
            {
                gameObject.SetActive(false);
                return;
            }
            //需要判断分子分母的情况
            float addY = 0;
            float addx= 0;
            // Whole numbers stay on the centre line; fractions raise the numerator by m_addY.
            if (fenmu != 1)
            {
                addY = m_addY;
            }
            m_fenzi.gameObject.SetActive(true);
            m_fenzi.SetNum(Mathf.Abs(fenzi));
            Vector3 fuhaoPos = pos;
            if (fenzi< 0)
            {
                m_fuhao.gameObject.SetActive(true);
                float xAdd = 1;
                int fenziAbs = Mathf.Abs(fenzi);
                // The sign's left offset grows with digit count, in units of m_fenzi.m_coldist: -7
                // puts it 0.5 column left, -25 one column, and -250 one and a half.
                if (fenziAbs < 10)
                {
                    xAdd = 0.5f;
                }
                else if (fenziAbs < 100)
                {
                    xAdd = 1f;
                }
                else if (fenziAbs < 1000)
                {
                    xAdd = 1.5f;
                }
                else
                {
                    xAdd =2;
                }
                fuhaoPos.x = pos.x - m_fenzi.m_coldist * xAdd;
                fuhaoPos.y = pos.y + addY;
                m_fuhao.transform.localPosition = fuhaoPos;

                // The numerator then shifts right by half a column to make room beside the sign.
                addx = m_fenzi.m_coldist * 0.5f; 
            }
            Vector3 positionfenzi = pos;
            positionfenzi.x = pos.x + addx;
            positionfenzi.y = pos.y + addY;
            m_fenzi.transform.localPosition = positionfenzi;
            
            if (fenmu != 1)
            {
                m_fenmu.gameObject.SetActive(true);
                positionfenzi.x = pos.x;
                positionfenzi.y = pos.y - addY;
                m_fenmu.transform.localPosition =positionfenzi ;
                m_fenmu.SetNum(Mathf.Abs(fenmu));
                m_centerLine.SetActive(true);
                positionfenzi.x = pos.x;
                positionfenzi.y = pos.y;
                m_centerLine.transform.localPosition = positionfenzi;
            }
        }

        public void SetTouchIndex(int index)
        {
            if (m_buttonDown)
            {
                // Game10103 assigns 1085 + tile index here and decodes those ids in AnswerByIndex.
                m_buttonDown.eventIdExt = index;
            }
        }
    }
}
