/*
 * Adjusts the camera in Awake when the screen is relatively taller than 720x1280, so the reference
 * width stays in view. The applied factor is published in the static cameraScale.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Base
{
    public class CameraWorld : MonoBehaviour
    {
        public Camera cameraComponent;
        public int pixelsPerUnit = 100;

        void Awake()
        {
            setCameraWorld();
        }

        // Use this for initialization
        void Start()
        {

        }

        private void setCameraWorld()
        {
            float wRes = Screen.width / 720.0f;
            float hRes = Screen.height / 1280.0f;
            cameraScale = 1.0f;
            

            // For 1080x2400, the step is 2400*720/(1080*1280) = 1.25, so the size becomes 8.0. For
            // wider screens, the size is untouched and cameraScale stays 1.
            if( hRes >= wRes)
            {
                float stepScale = (Screen.height * 720.0f) / (Screen.width * 1280.0f);

                cameraComponent.orthographicSize = 6.4f * stepScale;
                cameraScale = stepScale;
            }

        }

        /// <summary>
        /// Static, so it holds the value set by the most recent setCameraWorld call.
        /// </summary>
        public static float cameraScale = 1.0f;

    }

}
