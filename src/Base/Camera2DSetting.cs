/*
 * Sets an orthographic camera's size in Awake by one of two rules, chosen by minScale. One rule
 * matches world units to screen pixels, and the other fits a 720x1280 reference layout.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Base
{
    public class Camera2DSetting : MonoBehaviour
    {
        public Camera cameraComponent;
        public int pixelsPerUnit = 100;

        public bool minScale;

        void Awake()
        {
            if( minScale == false )
            {
                setCameraSize( Screen.height );
                return;
            }

            setCameraMinSize();
        }

        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Half the screen height divided by pixels per unit makes one world unit cover
        /// pixelsPerUnit pixels; a 1920-pixel height at 100 gives a size of 9.6. The size is
        /// unchanged when any input is missing or not positive.
        /// </summary>
        private void setCameraSize( float screanHeight )
        {
            if ( cameraComponent != null && pixelsPerUnit > 0 && screanHeight > 0 )
            {
                cameraComponent.orthographicSize = screanHeight * 0.5f / pixelsPerUnit;
            }
        }

        /// <summary>
        /// The reference size 6.4 is scaled by the smaller axis ratio. For 1080x2400, min(1.5,
        /// 1.875) is 1.5, which gives a size of 9.6.
        /// </summary>
        private void setCameraMinSize()
        {
            float wide_scale = Screen.width / 720.0f;
            float height_scale = Screen.height / 1280.0f;

            float stepScale = Mathf.Min( wide_scale, height_scale );

            cameraComponent.orthographicSize = 6.4f * stepScale;

        }
    }
}
