/*
 * Hides its GameObject on request, either destroying it or only deactivating it so it can be shown
 * again, as set by an Inspector flag.
 */
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Animations
{
    public class ObjectHider : MonoBehaviour
    {
        [SerializeField]
        private bool shouldDestroyObject;

        public void Hide()
        {
            if (shouldDestroyObject)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
