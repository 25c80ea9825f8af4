/*
 * Displays subject progress in two optional Text fields, shows or hides its own GameObject and
 * plays the Subjecthint clip on show.
 */
using Game.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Proj.Game
{
    public class SubjectTitle : MonoBehaviour
    {
        public Text m_left;
        public Text m_right;
        public Animation m_rightAnimation;

        /// <summary>
        /// Either field may be unassigned; SetSubject(2, 5) gives "2" and " &lt; 5".
        /// </summary>
        public void SetSubject(int index,int total)
        {
            if(this.m_left)
            {
                this.m_left.text = string.Format("{0}",index);
            }
            if(this.m_right)
            {
                this.m_right.text = string.Format(" < {0}",total);
            }
        }

        public void ShowSubject()
        {
            this.gameObject.SetActive(true);
            if(this.m_rightAnimation)
            {
                this.m_rightAnimation.Play("Subjecthint");
            }
        }

        public void HideSubject()
        {
            this.gameObject.SetActive(false);
        }
    }
}
