/*
 * Gives access to a SceneController, which is added to this GameObject on first access. It also
 * exposes a static SceneFade, looked up through HUtils.GetComponent whenever the cached field is
 * null.
 */
using H.Framework.Analytics;
using H.Framework.Scenes;
using H.Framework.Utils;
using UnityEngine;

namespace H.Framework.Scenes
{
	public class ScenesModule : MonoBehaviour, IModule
	{
		public SceneController sceneController;

		public static SceneFade sceneFade;

		public SceneController SceneController
		{
			get
			{
				InitializeModule();
				return sceneController;
			}
		}

		public static SceneFade SceneFade
		{
			get
			{
				if (sceneFade == null)
					HUtils.GetComponent(ref sceneFade);

				return sceneFade;
			}
		}

		public void InitializeModule()
		{
			if (sceneController == null)
				sceneController = gameObject.AddComponent<SceneController>();
		}
	}
}
