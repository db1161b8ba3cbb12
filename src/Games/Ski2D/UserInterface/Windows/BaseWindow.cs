/*
 * Base for gameplay windows whose visibility is the active state of their Content object. Awake
 * caches the parent GameplayUIController and then calls OnAwake, so subclasses override OnAwake
 * instead of declaring Awake. Open closes the window recorded in the controller's OpenedWindow,
 * shows this one and records it there.
 */
using H.Games.Ski2D.Auxiliaries;
using UnityEngine;

namespace H.Games.Ski2D.UserInterface.Windows
{
    public abstract class BaseWindow : MonoBehaviour, IWindow
    {
        public const float BASE_ANIMATION_TIME = 0.5f;

        protected GameplayUIController uiController;

        public abstract GameObject Content { get; }

        public bool IsOpened
        {
            get
            {
                return Content.activeSelf;
            }
        }

        private void Awake()
        {
            uiController = GetComponentInParent<GameplayUIController>();

            OnAwake();
        }

        protected virtual void OnAwake()
        {
            
        }

        public virtual void Open()
        {
            if(uiController.OpenedWindow != null)
            {
                uiController.OpenedWindow.Close();
            }
            
            Content.SetActive(true);
            // Close does not clear this reference, so it can still point at a window that is
            // already hidden.
            uiController.OpenedWindow = this;
        }

        public virtual void Close()
        {
            Content.SetActive(false);
        }
    }
}
