/*
 * When the mouse is pressed over this object's collider, Unity calls OnMouseDown, which broadcasts
 * the object on EventGridClick.
 */
using Game.Base;
using UnityEngine;
using Game.Proj.UI;

namespace Game.Proj.Game
{
    public class GridClick : MonoBehaviour
    {
        void OnMouseDown()
        {
            Debug.Log("Grid Click......");
            EventCenter.Broadcast<GameObject>((int)EventDefine.EventGridClick,this.gameObject);
        }
    }
}
