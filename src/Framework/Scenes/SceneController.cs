/*
 * Loads scenes asynchronously behind a fade. It announces the load, fades the cover in and waits
 * delay seconds of real time. It then loads the scene, waits one more frame, fades out and
 * announces completion. IsLoading is true only during Single-mode loads.
 */
using H.Framework.Utils;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace H.Framework.Scenes
{
	public class SceneController : CacheBehaviour
	{
		/// <summary>
		/// Static, so listeners receive events from every SceneController instance.
		/// </summary>
		public static UnityAction<string> OnLoadScene;
		public static UnityAction<string> OnSceneLoaded;
		[SerializeField]
		private float delay = 0.2f;

		public bool IsLoading
		{
			get;
			private set;
		}

		public void Load(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			StartCoroutine(LoadAsyncCor(sceneName, mode));
		}

		private IEnumerator LoadAsyncCor(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
				IsLoading = true;
			
			DispatchLoad(sceneName);


			ScenesModule.SceneFade.FadeIn();
			// Real time is used so the wait still passes when Time.timeScale is 0.
			yield return new WaitForSecondsRealtime(delay);

			yield return SceneManager.LoadSceneAsync(sceneName, mode);
			yield return 0;

			ScenesModule.SceneFade.FadeOut();

			DispatchLoaded(sceneName);

			if (mode == LoadSceneMode.Single)
				IsLoading = false;
		}

		private void DispatchLoad(string sceneName)
		{
			if (OnLoadScene != null)
				OnLoadScene(sceneName);
		}

		private void DispatchLoaded(string sceneName)
		{
			if (OnSceneLoaded != null)
				OnSceneLoaded(sceneName);
		}
	}
}
