// Stand-in for the UI extensions library: CooldownButton, a button that a press puts on cooldown for a set time.
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public class CooldownButton : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField] float cooldownTimeout = 1f;

        bool active;
        float elapsed;

        public float CooldownTimeout => cooldownTimeout;

        // Grows from 0 to the timeout while the cooldown runs; the whole timeout when the button is ready.
        public float CooldownTimeElapsed => active ? elapsed : cooldownTimeout;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (active) return;
            active = true;
            elapsed = 0;
        }

        void Update()
        {
            if (!active) return;
            elapsed = Mathf.Min(elapsed + Time.deltaTime, cooldownTimeout);
            if (elapsed >= cooldownTimeout) active = false;
        }
    }
}
