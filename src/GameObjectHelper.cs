/*
 * Creates or finds a V component and returns it as its base type T. AddController always builds a
 * new GameObject, persistent by default, while FindController returns an active V or null.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using H.Framework.Utils;

public static class GameObjectHelper
{
    public static T AddController<T, U, V>(string gameObjectName, bool persistent = true) where U : Component, T where V: Component, T
    {
		GameObject gameObject = new GameObject (gameObjectName);

		if(persistent == true)
		{
            gameObject.AddComponent<DontDestroyOnLoad>();
		}

		return gameObject.AddComponent<V> ();
    }

    public static T FindController<T, U, V> () where U : Component, T where V: Component, T
    {
		return UnityEngine.Object.FindObjectOfType<V> ();
    }
}
