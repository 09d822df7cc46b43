/*
 * On enable, takes one blurred still of the scene and shows it in a RawImage in place of live
 * rendering. After waiting a tenth of a second and then the end of a frame, it renders the listed
 * cameras in depth order into a half-resolution temporary texture and runs the material over it.
 * It then copies the result into a Texture2D. The cameras are then disabled, and OnDisable
 * destroys the still and re-enables them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

namespace GarnoNo.Popup
{
    public class BlurOnce : MonoBehaviour
    {

        [SerializeField] private List<Camera> cameraList;

        [SerializeField] private RawImage image;

        [SerializeField] private Material material;

        readonly WaitForSeconds waitTime = new WaitForSeconds(0.1f);
        WaitForEndOfFrame frameEnd = new WaitForEndOfFrame();

        public void OnEnable()
        {
            image.enabled = false;
            StartCoroutine(TakeScreenShot());
        }

        protected IEnumerator TakeScreenShot()
        {
            yield return waitTime;
            yield return frameEnd;


            int screenHeight = (int)(Screen.height * 0.5f);
            int screenWidth = (int)(Screen.width * 0.5f);

            // Half of each screen dimension, with a 24-bit depth buffer; for example, 1920×1080
            // gives 960×540.
            RenderTexture target = RenderTexture.GetTemporary(screenWidth, screenHeight, 24);
            target.MarkRestoreExpected();
            // Cameras are sorted by depth, so lower-depth cameras draw first and higher ones draw
            // over them, as on screen.
            cameraList = cameraList.OrderBy(p => p.depth).ToList();
            foreach (Camera camera in cameraList)
            {
                camera.targetTexture = target;
                camera.Render();

            }

            // Blit leaves the target as the active render texture, and ReadPixels copies from that
            // active texture.
            Graphics.Blit(null, target, material);

            Texture2D screenshot = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);
            screenshot.ReadPixels(new Rect(0, 0, screenWidth, screenHeight), 0, 0);
            screenshot.Apply();

            image.texture = screenshot;
            image.enabled = true;

            foreach (Camera camera in cameraList)
            {
                camera.targetTexture = null;
                camera.enabled = false;
            }

            // The active target is cleared before the temporary texture is released.
            RenderTexture.active = null;
            RenderTexture.ReleaseTemporary(target);
        }

        private void OnDisable()
        {
            // The still is made anew on each enable, so the one shown until now is released.
            Destroy(image.texture);

            // Cameras destroyed in the meantime are skipped.
            foreach (Camera camera in cameraList)
            {
                if (camera != null)
                    camera.enabled = true;
            }

        }
    }
}
