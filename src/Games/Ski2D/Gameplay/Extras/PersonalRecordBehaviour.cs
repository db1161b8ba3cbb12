/*
 * Shows the personal-best line across the whole map. Start waits until MapController has computed
 * the borders, stretches each child LineRenderer to the map width centred on x 0, and writes the
 * translated best-score title into every child TextMesh.
 */
using System.Collections;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameconfig;
using H.Games.Ski2D.Gameplay.Characters.Player;
using H.Games.Ski2D.Gameplay.Map;
using H.Games.Ski2D.Translations;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Extras
{
  public class PersonalRecordBehaviour : MonoBehaviour
  {
    [SerializeField]
    const string PERSONAL_RECORD_KEY = "Personal Record: {0}m";

    IEnumerator Start()
    {
      var mapController = SkiSingleton<MapController>.GetInstance();
      yield return new WaitWhile(() => !mapController.SizeCalculated);
      float mapSize = mapController.RightMapBorder - mapController.LeftMapBorder;
      ScaleLines(mapSize);
      UpdateRecordTitles();
    }

    void ScaleLines(float size)
    {
      LineRenderer[] lineRenderers = GetComponentsInChildren<LineRenderer>();
      foreach (var line in lineRenderers)
      {
        // Only x is changed: each line keeps its y and gets z 0. For example, a map 20 units wide
        // gives endpoints at x = -10 and x = 10.
        line.SetPosition(0, new Vector3(-size * 0.5f, line.GetPosition(0).y, 0));
        line.SetPosition(1, new Vector3(size * 0.5f, line.GetPosition(1).y, 0));
      }
    }

    void UpdateRecordTitles()
    {
      string recordText = TranslatedText.GetTranslatedText(PERSONAL_RECORD_KEY);
      Ski2DSaveData record = SkiSingleton<SkiGamestateController>.GetInstance().gamestate;
      // The best score is formatted with no decimals into the {0} slot of the translated template.
      string recordTitle = string.Format(recordText, record.GetBestScore().ToString("0"));

      TextMesh[] textMeshes = GetComponentsInChildren<TextMesh>();
      foreach (var textMesh in textMeshes)
        textMesh.text = recordTitle;
    }
  }
}
