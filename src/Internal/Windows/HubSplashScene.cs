/*
 * Keeps a splash overlay up until the first scene-loaded event after Start, then plays its "Hide"
 * animation. The animation's end callback destroys either the whole root object or only this
 * object.
 */
using UnityEngine;
using UnityEngine.Events;

namespace H.Internal.Windows
{
	public class HubSplashScene : MonoBehaviour
	{
		[SerializeField] private Animator animator;
		[SerializeField] private bool 	clearRoot = true;

		private void Start()
		{
			HInternal.Scenes.OnSceneLoaded += OnAppInitialized;
		}

		private void OnAppInitialized(string sceneName)
		{
			// Unsubscribes first, so only the first scene load triggers the hide.
			HInternal.Scenes.OnSceneLoaded -= OnAppInitialized;
			animator.SetTrigger("Hide");
		}

		public void OnAnimationEnded()
		{
			Destroy(clearRoot ? transform.root.gameObject : this.gameObject);
		}
	}
}
