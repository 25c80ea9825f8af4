/*
 * In Awake, puts this object's Canvas into screen-space-camera mode, rendering through the camera
 * on the object named "Camera2D" at orderInLayer.
 */
using UnityEngine;

namespace Game.Base
{
    public class CanvasInnerCamera : MonoBehaviour
    {
        public int orderInLayer = 1;

        private void Awake()
        {
            var canvas = GetComponent<Canvas>();

            // If the canvas, the named object or its Camera is missing, the canvas settings are
            // left as they are.
            if( canvas )
            {
                GameObject camera2D = GameObject.Find( "Camera2D" );

                if( camera2D )
                {
                    Camera cameraComp = camera2D.GetComponent< Camera >();
                    if( cameraComp )
                    {
                        canvas.renderMode = RenderMode.ScreenSpaceCamera;
                        canvas.worldCamera = cameraComp;
                        canvas.sortingOrder = orderInLayer;
                    }
                }
            }
        }
    }

}
