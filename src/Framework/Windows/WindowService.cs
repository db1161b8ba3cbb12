using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace H.Framework.Windows
{
    /// <summary>
    /// Keeps the stack of open windows, bottom first and top last. A window leaves the stack as
    /// soon as it starts hiding. Found in the scene, never created.
    /// </summary>
    public class WindowService : MonoBehaviour
    {
        /// <summary>
        /// Raised when the count of open windows goes from 0 to 1.
        /// </summary>
        public UnityAction onFirstWindowOpened;

        /// <summary>
        /// Raised when the last open window starts hiding.
        /// </summary>
        public UnityAction onWindowsClose;

        private List<Window> windows = new List<Window>();

        public int WindowsCount
        {
            get
            {
                RemoveDestroyedWindows();
                return windows.Count;
            }
        }

        /// <summary>
        /// Opens a window after delay seconds of unscaled time. A background window goes under
        /// the open ones, so it only becomes the top window when nothing else is open.
        /// </summary>
        public void Show(Window window, float delay, bool animate, bool isBackgroundWindow)
        {
            RemoveDestroyedWindows();

            // A window that is already open or on its way out is not opened again.
            if (window == null || windows.Contains(window) || window.IsHiding)
            {
                return;
            }

            window.gameObject.SetActive(true);

            Window previousTop = GetTop();

            if (isBackgroundWindow && previousTop != null)
            {
                windows.Insert(0, window);
                window.transform.SetAsFirstSibling();
            }
            else
            {
                windows.Add(window);

                if (previousTop != null)
                {
                    previousTop.MoveToBackground();
                }
            }

            // The window is counted before the event, so listeners that open windows find it.
            if (windows.Count == 1 && onFirstWindowOpened != null)
            {
                onFirstWindowOpened();
            }

            if (delay > 0f)
            {
                StartCoroutine(ShowAfter(window, delay, animate));
            }
            else
            {
                StartShowing(window, animate);
            }
        }

        /// <summary>
        /// Hides one window; the window under it comes to the foreground.
        /// </summary>
        public void Hide(Window window, bool animate)
        {
            if (window == null || window.IsHiding)
            {
                return;
            }

            bool wasTop = GetTop() == window;
            bool wasOpen = windows.Remove(window);
            window.StartHiding(animate);

            if (wasOpen)
            {
                AfterWindowsRemoved(wasTop);
            }
        }

        /// <summary>
        /// Hides every open window, top first.
        /// </summary>
        public void Hide()
        {
            RemoveDestroyedWindows();

            if (windows.Count == 0)
            {
                return;
            }

            List<Window> windowsToHide = new List<Window>(windows);
            windows.Clear();

            for (int i = windowsToHide.Count - 1; i >= 0; i--)
            {
                windowsToHide[i].StartHiding(true);
            }

            AfterWindowsRemoved(true);
        }

        /// <summary>
        /// Hides every open window of type T.
        /// </summary>
        public void Hide<T>() where T : Window
        {
            RemoveDestroyedWindows();

            Window top = GetTop();
            List<Window> windowsToHide = windows.FindAll(q => q is T);

            if (windowsToHide.Count == 0)
            {
                return;
            }

            windows.RemoveAll(q => q is T);

            for (int i = windowsToHide.Count - 1; i >= 0; i--)
            {
                windowsToHide[i].StartHiding(true);
            }

            AfterWindowsRemoved(top is T);
        }

        /// <summary>
        /// Hides one window and opens another in its place in the stack, without the close and
        /// first-open events in between.
        /// </summary>
        public void SwapWindows(Window windowToHide, Window windowToShow)
        {
            RemoveDestroyedWindows();

            int index = windows.IndexOf(windowToHide);

            // A window that is not open has no place to give: it is hidden and the other one
            // opens on top.
            if (index < 0)
            {
                Hide(windowToHide, true);
                Show(windowToShow, 0f, true, false);
                return;
            }

            bool wasTop = index == windows.Count - 1;
            windows.RemoveAt(index);
            windowToHide.StartHiding(true);

            if (windowToShow == null || windows.Contains(windowToShow) || windowToShow.IsHiding)
            {
                AfterWindowsRemoved(wasTop);
                return;
            }

            windowToShow.gameObject.SetActive(true);
            windows.Insert(index, windowToShow);
            StartShowing(windowToShow, true);
        }

        public Window GetTop()
        {
            RemoveDestroyedWindows();
            return windows.Count > 0 ? windows[windows.Count - 1] : null;
        }

        /// <summary>
        /// The topmost open window of type T, or null.
        /// </summary>
        public T GetWindow<T>() where T : Window
        {
            RemoveDestroyedWindows();

            for (int i = windows.Count - 1; i >= 0; i--)
            {
                T window = windows[i] as T;

                if (window != null)
                {
                    return window;
                }
            }

            return null;
        }

        private IEnumerator ShowAfter(Window window, float delay, bool animate)
        {
            yield return new WaitForSecondsRealtime(delay);

            // The window may have been hidden or destroyed while waiting.
            if (window != null && windows.Contains(window))
            {
                StartShowing(window, animate);
            }
        }

        private void StartShowing(Window window, bool animate)
        {
            window.StartShowing(animate);

            if (GetTop() == window)
            {
                window.MoveToForeground();
            }
        }

        /// <summary>
        /// After windows left the stack: the new top comes to the foreground if the top changed,
        /// and the close event is raised once nothing is open.
        /// </summary>
        private void AfterWindowsRemoved(bool topChanged)
        {
            RemoveDestroyedWindows();

            if (windows.Count == 0)
            {
                if (onWindowsClose != null)
                {
                    onWindowsClose();
                }
            }
            else if (topChanged)
            {
                windows[windows.Count - 1].MoveToForeground();
            }
        }

        /// <summary>
        /// Windows destroyed from outside, e.g. with their scene, no longer count as open.
        /// </summary>
        private void RemoveDestroyedWindows()
        {
            windows.RemoveAll(q => q == null);
        }
    }
}
