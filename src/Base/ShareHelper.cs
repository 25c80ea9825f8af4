/*
 * Captures screenshots from the camera on the object named Camera2D, writes them as PNG files and
 * asks the platform to share the saved image. Both capture methods render the camera into a
 * temporary render texture, read it back into a texture, save it and then destroy that texture,
 * since only the file is kept. A separate method asks an Android Java helper class to share text.
 */
using System.IO;
using UnityEngine;
namespace Game.Base
{
    public class ShareHelper : Singleton<ShareHelper>
    {
        protected override void Awake()
        {
            base.Awake();
            if (!isDestory)
            {
                DontDestroyOnLoad(this);
            }
        }

        // Use this for initialization
        void Start()
        {

        }
        public void FullScreenCapture(string filePath = "")
        {
            // Captures at the camera's full pixel size; nothing happens when the object or its
            // Camera is missing.
            GameObject camera2D = GameObject.Find("Camera2D");
            Camera camera = camera2D ? camera2D.GetComponent<Camera>() : null;
            if (camera)
            {
                Rect rect = new Rect(0, 0, camera.pixelWidth, camera.pixelHeight);
                Destroy(CaptureCamera(camera, rect, filePath));
            }
        }
        public void ShareScreenShoot(float scale = 0.5f, string filePath = "")
        {
            GameObject camera2D = GameObject.Find("Camera2D");
            if (camera2D && camera2D.GetComponent<Camera>())
            {
                // The scale shrinks the render texture, so 0.5 on a 1920x1080 screen saves a
                // 960x540 image; the share request names share.png whatever filePath was given.
                Rect rect = new Rect(0, 0, Screen.width * scale, Screen.height * scale);
                Destroy(CaptureCamera(camera2D.GetComponent<Camera>(), rect, filePath));
                if (LanguageInfo.instance.IsChina())
                {
                    PlantformHelper.CallPlantform("user", "shareDocument", "share.png");
                }
                else
                {
                    PlantformHelper.CallPlantform("user", "shareDocument", "share.png");
                }
            }
        }
        /// <summary>
        /// The order matters: the camera renders into rt, rt is made active because ReadPixels
        /// copies from the active render texture, and both the camera target and the active texture
        /// are reset before rt is destroyed. The image is RGB24, so it has no alpha, and an empty
        /// filePath saves to share.png in DataSaverHelper's save path.
        /// </summary>
        Texture2D CaptureCamera(Camera camera, Rect rect, string filePath = "")
        {
            RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);
            // 设置想要截图的摄像机
            camera.targetTexture = rt;
            // 将摄像机的视角进行渲染
            camera.Render();
            RenderTexture.active = rt;
            // 指定你要截取的范围（就是你想要把游戏界面的哪一个范围截成图片展示）
            // 创建一个新的图片实例
            Texture2D tex = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            //将矩形中规定的像素区域读写到图片
            tex.ReadPixels(rect, 0, 0);
            tex.Apply();
            // 将插件的targetTexture设置成为空
            camera.targetTexture = null;
            //将活动的渲染图像置为空
            RenderTexture.active = null;
            // 释放rt
            Destroy(rt);
            byte[] bytes = tex.EncodeToPNG();
            string playerPath = DataSaverHelper.getSavePath() + "/share.png";
            if (filePath.Length > 0)
            {
                playerPath = filePath;
            }
            else
            {
                playerPath = DataSaverHelper.getSavePath() + "/share.png";
            }
            // A failed write is only logged; the texture is still returned.
            try
            {
                File.WriteAllBytes(playerPath, bytes);
                
                Debug.Log(string.Format("截屏了一张照片: {0}", playerPath));
            }
            catch(System.Exception e)
            {
                Debug.Log("Share CaptureCamera Fail:" + e.ToString());
            }

            // 最后将这些纹理数据，返回
            return tex;
        }
        public void ShareAndroidScreenshot()
        {
            Debug.Log("ShareHelper ShareAndroidScreenshot");
            try
            {
                // Any exception from the Java bridge, for example when the class cannot be found,
                // is logged rather than thrown.
                AndroidJavaClass aj = new AndroidJavaClass("com.unity3d.player.RALVIDEXHelper");
                aj.CallStatic("shareText");
            }
            catch (System.Exception e1)
            {
                Debug.Log(string.Format("CommonEventEnum.ShareAndroidScreenshot {0}", e1));
            }
        }
    }
}
