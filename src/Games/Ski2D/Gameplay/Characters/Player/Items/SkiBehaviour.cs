/*
 * Detaches a ski into a free physics object. It gets a fixed local z rotation and is reparented
 * under the current middle group. It gains a gravity-free Rigidbody2D that is pushed along its up
 * axis and slowed by drag, plus a BoxCollider2D, and its hierarchy moves to the Ski layer.
 */
using UnityEngine;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Prefabs;
using H.Games.Ski2D.Extensions;
using H.Games.Ski2D.Tags;

namespace H.Games.Ski2D.Gameplay.Characters.Player.Items
{
    public class SkiBehaviour : MonoBehaviour
    {
        [SerializeField]
        private float onDisconnectRotation;

        [SerializeField]
        private float disconnectedForceValue;

        [SerializeField]
        private float forceDrag;

        public void Disconnect()
        {
            var rotation = transform.localRotation.eulerAngles;
            rotation.z = onDisconnectRotation;

            // The rotation is applied before the push, so transform.up already points the new way.
            transform.localRotation = Quaternion.Euler(rotation);

            var prefabs = SkiSingleton<GameplayPrefabs>.GetInstance();
            transform.SetParent(prefabs.CurrentMiddleGroup.transform);

            var rigidbody = gameObject.AddComponent<Rigidbody2D>();
            rigidbody.gravityScale = 0f;
            rigidbody.AddForce(transform.up * disconnectedForceValue);
            rigidbody.drag = forceDrag;
            rigidbody.freezeRotation = true;

            gameObject.AddComponent<BoxCollider2D>();

            gameObject.SetLayerInChildren(LayerMask.NameToLayer(LayersManager.layers[LayersType.Ski]));
        }
    }
}
