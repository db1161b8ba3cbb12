/*
 * Moves this object to follow the mouse, scaled by sensitivity, and publishes its position to
 * VRInputModule each frame. Trigger callbacks record which collider the cursor is over, and a left
 * click submits that collider's object.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/VR Cursor")]
    public class VRCursor : MonoBehaviour
    {
        public float xSens;
        public float ySens;
        /// <summary>
        /// The collider most recently entered; any trigger exit resets it to null.
        /// </summary>
        private Collider currentCollider;

        private void Update()
        {
            Vector3 position;
            position.x = Input.mousePosition.x * xSens;
            // Mouse pixels become world units: with ySens 0.01, a mouse y of 200 gives 2 - 1 = 1.
            // The z coordinate is kept, so the cursor stays in its plane.
            position.y = Input.mousePosition.y * ySens - 1f;
            position.z = transform.position.z;
            transform.position = position;

            VRInputModule.cursorPosition = transform.position;

            // The Collider tests false through Unity's object bool operator when null or
            // destroyed, so no submit happens then.
            if (Input.GetMouseButtonDown(0) && currentCollider)
            {
                VRInputModule.PointerSubmit(currentCollider.gameObject);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            VRInputModule.PointerEnter(other.gameObject);
            currentCollider = other;
        }

        private void OnTriggerExit(Collider other)
        {
            VRInputModule.PointerExit(other.gameObject);
            currentCollider = null;
        }
    }
}
