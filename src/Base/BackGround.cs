/*
 * Scales the attached object in Awake so the background sprite's pixel size maps onto the screen
 * resolution. Width and height are stretched independently, so the sprite's aspect ratio is not
 * kept.
 */
using UnityEngine;

namespace Game.Base
{
    public class BackGround : MonoBehaviour
    {
        public SpriteRenderer backgroundSprite;

        void Awake()
        {
            Debug.Log( "BackGround Awake 背景适配分辨率...... " );
            adjustBackGroundToScreen( Screen.width, Screen.height );
            
        }

        /// <summary>
        /// Divides screen pixels by sprite pixels on each axis. For example, bounds of 7.2 by 12.8
        /// units at 100 pixels per unit give 720x1280 pixels, so a 1080x1920 screen scales by 1.5
        /// on both axes.
        /// </summary>
        private void adjustBackGroundToScreen( float screenWidth, float screenHeight )
        {
            // With no sprite assigned, the scale is left unchanged.
            if( backgroundSprite.sprite != null )
            {
                var bounds = backgroundSprite.sprite.bounds;
                var pW = backgroundSprite.sprite.pixelsPerUnit * bounds.size.x;
                var pH = backgroundSprite.sprite.pixelsPerUnit * bounds.size.y;

                this.gameObject.transform.localScale = new Vector3( screenWidth / pW, screenHeight / pH, 1.0f );
            }
        }
    }
}
