/*
 * Variant of MathGrid that writes the numerator and denominator into Text fields instead of
 * NumImage digits. It keeps the same layout rules: a denominator of 0 hides the tile, 1 shows one
 * centred number, and anything else stacks a fraction.
 */
using Game.Base;
using Game.Proj.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Proj.Game
{
    public class MathGridText : MathGrid
    {
        public Text m_fenziText;
        public Text m_fenmuText;

        void Start ()
        {
        }

        public override void SetNumInfo(int fenzi, int fenmu)
        {
            // Both texts, the line and m_fuhao are hidden first. m_fuhao stays hidden here because
            // the sign goes into the numerator text.
            gameObject.SetActive(true);
            Vector3 pos = Vector3.zero;
            if (m_fenziText)
            {
                m_fenziText.gameObject.SetActive(false);
            }
            if (m_fenmuText)
            {
                m_fenmuText.gameObject.SetActive(false);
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
            if (fenmu != 1)
            {
                addY = m_addY;
            }
            m_fenziText.gameObject.SetActive(true);
            // The minus is part of the string, so -3 shows "-3" and the numerator needs no
            // sideways shift or column-based offset.
            if (fenzi < 0)
            {
                m_fenziText.text = string.Format("-{0}", Mathf.Abs(fenzi));
            }
            else
            {
                m_fenziText.text = string.Format("{0}", Mathf.Abs(fenzi));
            }
            Vector3 positionfenzi = pos;
            positionfenzi.y = pos.y + addY;
            m_fenziText.transform.localPosition = positionfenzi;

            if (fenmu != 1)
            {
                m_fenmuText.gameObject.SetActive(true);
                positionfenzi.x = pos.x;
                positionfenzi.y = pos.y - addY;
                m_fenmuText.transform.localPosition =positionfenzi ;
                // The denominator is drawn as an absolute value, matching CalculateSubject, which
                // keeps denominators positive.
                m_fenmuText.text = string.Format("{0}", Mathf.Abs(fenmu));
                m_centerLine.SetActive(true);
                positionfenzi.x = pos.x;
                positionfenzi.y = pos.y;
                m_centerLine.transform.localPosition = positionfenzi;
            }
        }

    }
}
