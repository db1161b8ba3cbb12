/*
 * Drives a soft mask's CutOff from a cooldown button's progress every frame.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions.Examples
{
    [RequireComponent(typeof(SoftMaskScript))]
    public class CooldownEffect_SAUIM : MonoBehaviour
    {
        public CooldownButton cooldown;
        SoftMaskScript sauim;

        // Use this for initialization
        void Start()
        {
            if (cooldown == null)
            {
                Debug.LogError("Missing Cooldown Button assignment");
            }
            sauim = GetComponent<SoftMaskScript>();
        }

        // Update is called once per frame
        void Update()
        {
            // Lerp from 0 to 1 clamps, so CutOff is the elapsed fraction: 3 of 10 seconds gives
            // 0.3, and anything past the timeout gives 1.
            sauim.CutOff = Mathf.Lerp(0, 1, cooldown.CooldownTimeElapsed / cooldown.CooldownTimeout);
        }
    }
}
