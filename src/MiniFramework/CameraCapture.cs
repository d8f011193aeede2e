/*
 * Listens on the MsgHandle hub for Def.Msg.CAMERA_PICTURE with a file name, and writes a PNG of
 * what targetCamera renders into a Resources/Map/Picture folder under Application.dataPath. The
 * capture renders the camera into a temporary RenderTexture with layer 11 culled and reads that
 * texture back into a Texture2D. It then restores the camera and saves the file.
 */
using UnityEngine;

namespace MiniFramework
{
    public class CameraCapture : MonoBehaviour
    {
        public Camera targetCamera;

        void Start()
        {
            // targetCamera must be assigned before the message arrives, or the handler fails on
            // the null camera.
            MsgHandle.Instance.Add<string>(Def.Msg.CAMERA_PICTURE, ScreenShot_ReadPixelsWithCamera);
        }

        void ScreenShot_ScreenCapture(string name)
        {
            ScreenCapture.CaptureScreenshot(string.Format("{0}/MiniFramework/Resources/Map/Picture/{1}.png", Application.dataPath, name));
        }

        System.Collections.IEnumerator ScreenShot_ReadPixels(string name)
        {
            // ReadPixels here copies from the screen, so it must wait until the frame has finished
            // rendering.
            yield return new WaitForEndOfFrame();
            Texture2D tex = new Texture2D(Screen.width, Screen.height);
            tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0);
            tex.Apply();
            string path = string.Format("{0}/MiniFramework/Resources/Map/Picture/{1}.png", Application.dataPath, name);
            System.IO.File.WriteAllBytes(path, tex.EncodeToPNG());
        }

        void ScreenShot_ReadPixelsWithCamera(string name)
        {
            //Get Camera
            var camera = targetCamera;
            //Set Texture
            var tex = new RenderTexture(Screen.width, Screen.height, 16);
            // With a target texture set, Render draws into tex instead of the screen, at full
            // screen size with a 16-bit depth buffer.
            camera.targetTexture = tex;
            camera.Render();

            //Hide Grid And Render
            camera.cullingMask &= ~(1 << 11);
            camera.Render();


            //Get Capture
            RenderTexture.active = tex;
            var texX2D = new Texture2D(Screen.width, Screen.height);
            // ReadPixels reads from RenderTexture.active.
            texX2D.ReadPixels(new Rect(0, 0, texX2D.width, texX2D.height), 0, 0);
            texX2D.Apply();

            //Clear
            camera.targetTexture = null;
            // This sets bit 11 back on whether or not it was on before the capture.
            camera.cullingMask |= 1 << 11;
            RenderTexture.active = null;
            // The render texture is released only after it has stopped being the camera target and
            // the active texture.
            UnityEngine.Object.Destroy(tex);

            string path = string.Format("{0}/MiniFramework/Resources/Map/Picture/{1}.png", Application.dataPath, name);
            // An existing file with the same name is overwritten.
            System.IO.File.WriteAllBytes(path, texX2D.EncodeToPNG());
            UnityEngine.Object.Destroy(texX2D);
        }
    }
}
