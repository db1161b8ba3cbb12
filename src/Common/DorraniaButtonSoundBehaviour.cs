/*
 * Plays a random tap-down sound on pointer down and, on click, the matching up sound, using the id
 * stored from that press.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace H.Common
{
    public class DorraniaButtonSoundBehaviour : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
    {
        private int lastSoundId;
    
        public void OnPointerDown(PointerEventData eventData)
        {
            lastSoundId = HCommon.Audio.PlayTapDown();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            HCommon.Audio.PlayTapUp(lastSoundId);
        }
    }
}
