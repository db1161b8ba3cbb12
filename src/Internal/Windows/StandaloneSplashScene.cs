/*
 * Keeps a splash screen up while scene 1 loads additively and switches its Animator to Idle once
 * loading finishes. It then plays Hide on the first game start and destroys the whole canvas when
 * that animation reports its end.
 */
using H.Common;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace H.Internal.Windows
{
    [RequireComponent(typeof(Animator))]
    public class StandaloneSplashScene : MonoBehaviour
    {
        // Use this for initialization
        IEnumerator Start()
        {
            // Let one frame pass to make sure the loading screen prefab is rendered
            yield return null;
            AsyncOperation loadingOperation = SceneManager.LoadSceneAsync(1, LoadSceneMode.Additive);
            // Polled in its own coroutine, where WaitWhile checks isDone once per frame.
            StartCoroutine(WaitForLoad(loadingOperation));
        }

        IEnumerator WaitForLoad(AsyncOperation loadingOperation)
        {
            yield return new WaitWhile(() => !loadingOperation.isDone);
            //Scene is ready
            Animator animator = GetComponent<Animator>();
            animator.Play("Idle");

            yield return null;
            HCommon.Game.OnGameStarted += OnGameStarted;
        }

        void OnGameStarted()
        {
            // Unsubscribing first makes this a one-shot reaction.
            HCommon.Game.OnGameStarted -= OnGameStarted;
            Animator animator = GetComponent<Animator>();
            animator.SetTrigger("Hide");
        }

        // Called from Animation
        public void OnAnimationEnded()
        {
            Canvas canvas = GetComponentInParent<Canvas>();
            // Destroys the canvas root, taking this component with it.
            Destroy(canvas.gameObject);
        }
    }
}
