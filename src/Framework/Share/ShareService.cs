/*
 * Shares a screenshot of the current screen, together with text, through a NativeShare component.
 * Share restarts a coroutine that plays the share sound and hides every active
 * ElementHidingOnShare. It then captures the screen and waits one frame before showing those
 * elements again. After opening the loader and camera flash windows, it waits until DELAY seconds
 * of real time have passed since Capture stored its timestamp. It then hands the text and the
 * saved file path to NativeShare.
 */
using System.Collections;
using System.IO;
using H.Common;
using H.Framework.Utils;
using UnityEngine;
using HFramework = H.Framework.HFramework;

namespace H.Framework.Share
{
    [RequireComponent(typeof (NativeShare))]
    public class ShareService : MonoBehaviour
    {
        private const string FILE_NAME = "share_screenshot.png";
        private const float DELAY = 1f;

        private NativeShare mNativeShare;

        private NativeShare nativeShare
        {
            // Looked up once through HUtils and kept in mNativeShare; if no NativeShare is found,
            // a new one is created.
            get { return HUtils.GetComponent(ref mNativeShare, true); }
        }

        private float screenshotTimestamp = -1f;

        public void Capture()
        {
            ScreenCapture.CaptureScreenshot(FILE_NAME);

            screenshotTimestamp = Time.realtimeSinceStartup;
        }

        public void Share(string text)
        {
            // Stops any earlier share that has not yet reached NativeShare, so only the newest
            // call goes on.
            StopAllCoroutines();
            StartCoroutine(MakeScreenshotCoroutine(text));
        }

        private IEnumerator MakeScreenshotCoroutine(string text)
        {
            HCommon.Audio.PlaySFX(SFXType.Share);

            ElementHidingOnShare[] uiElements = FindObjectsOfType<ElementHidingOnShare>();

            HideUI(uiElements);
            Capture();

            // The screenshot is taken at the end of the frame, so the UI has to stay hidden until
            // the next frame.
            yield return null;

            ShowUI(uiElements);

            HFramework.Windows.OpenWindow(Windows.WindowType.AsyncLoader, false, 0f);
            HFramework.Windows.OpenWindow(Windows.WindowType.CameraFlash, false, 0f);
            yield return StartCoroutine(ShareCoroutine(text));
        }

        private void HideUI(ElementHidingOnShare[] elements)
        {
            foreach (ElementHidingOnShare uiElement in elements)
            {
                uiElement.Hide();
            }
        }

        private void ShowUI(ElementHidingOnShare[] elements)
        {
            foreach (ElementHidingOnShare uiElement in elements)
            {
                uiElement.Show();
            }
        }

        private IEnumerator ShareCoroutine(string text)
        {
            while (Time.realtimeSinceStartup - screenshotTimestamp < DELAY)
            {
                yield return 0;
            }

            nativeShare.Share(text, GetPath(), string.Empty, string.Empty);
        }

        private static string GetPath()
        {
            return Path.Combine(Application.persistentDataPath, FILE_NAME);
        }
    }
}
