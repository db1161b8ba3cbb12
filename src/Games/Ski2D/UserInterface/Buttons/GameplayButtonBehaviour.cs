/*
 * Tells the GameplayUIController above this element when a pointer goes down or up on it, through
 * SetOverButton.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace H.Games.Ski2D.UserInterface.Buttons
{
    public class GameplayButtonBehaviour : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private GameplayUIController uiController;
       
        private void Awake()
        {
            // Looked up once in Awake, so a GameplayUIController must exist among this object's
            // parents by then.
            uiController = GetComponentInParent<GameplayUIController>();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            uiController.SetOverButton(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            uiController.SetOverButton(false);
        }
    }
}
