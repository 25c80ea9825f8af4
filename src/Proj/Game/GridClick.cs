using Game.Base;
using UnityEngine;

namespace Game.Proj.Game
{
    public class GridClick : MonoBehaviour
    {
        void OnMouseDown()
        {
            Debug.Log("Grid Click......");
            // Needs a collider for OnMouseDown; the tile itself is sent on event 602.
            EventCenter.Broadcast<GameObject>(602,this.gameObject);
        }
    }
}
