/*
 * Loads scenes through the shared scene service and ignores requests while a load is in progress;
 * ReloadScene reloads the active scene by name.
 */
using H.Games.Ski2D.Auxiliaries;
using UnityEngine.SceneManagement;
using H.Common;

namespace H.Games.Ski2D.Loading
{
  public class SceneLoader : SkiSingleton<SceneLoader>, ISceneLoader
  {
    public void ReloadScene()
    {
      LoadScene(SceneManager.GetActiveScene().name);
    }

    public void LoadScene(string sceneName)
    {
      if (!IsLoading())
        HCommon.Scenes.LoadScene(sceneName);
    }

    public static bool IsLoading()
    {
      return HCommon.Scenes.IsLoading();
    }
  }
}
