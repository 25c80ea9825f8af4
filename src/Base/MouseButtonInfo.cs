/*
 * Adds a pressed flag and a mouse button number to PointerActionInfo.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Base
{
    public class MouseButtonInfo : PointerActionInfo
    {
        public bool isDown;
        public int mouseButtonId;
    }
}
