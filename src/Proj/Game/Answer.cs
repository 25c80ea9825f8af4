/*
 * Shows a hint string in a text field and plays the hint animation. An empty string hides the
 * field instead. HasAnswer reports whether a non-empty hint is currently set.
 */
using Game.Base;
using UnityEngine;
using UnityEngine.UI;
namespace Game.Proj.Game
{
    public class Answer : MonoBehaviour
    {
        public Text m_answerText;
        public Animation m_answerAnimation;
        public void ShowAnswer(string answerStr)
        {
            // The text is assigned before the empty check, so an empty call also wipes any earlier
            // hint and HasAnswer turns false again.
            m_answerText.text = answerStr;
            if (answerStr.Length <= 0)
            {
                m_answerText.gameObject.SetActive(false);
                return;
            }
            m_answerText.gameObject.SetActive(true);
            m_answerText.text = answerStr;
            if(m_answerAnimation)
            {
                m_answerAnimation.Play("hintanswer");
            }
        }

        public bool HasAnswer()
        {
            if(m_answerText.text.Length>0)
            {
                return true;
            }
            return false;
        }

    }
}
