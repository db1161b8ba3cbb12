/*
 * Keeps the run's score as the player's distance from y 0, scaled by the config's points-to-meters
 * factor. The score is recomputed each frame while the player is alive and sent to the shared
 * gameplay interface as a rounded integer. The class also finds the soft currency counter view on
 * demand for coin effects, and rolls the configured chances for spawning bonus gates and coins.
 */
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameconfig;
using H.Games.Ski2D.Gameplay.Characters.Player;
using UnityEngine;
using H.Common;

namespace H.Games.Ski2D.Gameplay.Score
{
  public class ScoreController : SkiSingleton<ScoreController>, IPlayerSetter
  {
    GameObject softCurrencyView;
    Ski2DCustomConfig gameConfig;
    PlayerBehaviour playerBehaviour;
    public GameObject[] bonusGatePrefabs;
    [SerializeField]
    float bonusGateSpawningChance;
    public GameObject coinPrefab;
    [SerializeField]
    float coinSpawningChance;

    float currentScore;

    public GameObject SoftCurrencyView
    {
      get
      {
        // The search runs again on each read until a counter is found, so a counter that appears
        // after Start is still picked up.
        TryFindSoftCurrencyView();
        return softCurrencyView;
      }
    }

    public int CurrentScore
    {
      get
      {
        // The score is stored as a float and rounded only when read. For example, 12.5 gives 12,
        // because Mathf.RoundToInt rounds halves to the even number.
        return Mathf.RoundToInt(currentScore);
      }
    }

    void Start()
    {
      gameConfig = SkiSingleton<SkiGameConfigController>.GetInstance().gameConfig;
      if (!IsPlayerSet)
      {
        PlayerBehaviour player = PlayerBehaviour.GetInstance();
        SetPlayer(player);
      }
      TryFindSoftCurrencyView();
    }

    void TryFindSoftCurrencyView()
    {
      if (softCurrencyView == null)
      {
        var toFind = FindObjectOfType<DorraniaSoftCurrencyCounter>();
        if (toFind != null)
          softCurrencyView = toFind.gameObject;
      }
    }

    public bool IsPlayerSet
    {
      get
      {
        return playerBehaviour != null
        && !System.Object.ReferenceEquals(playerBehaviour.gameObject, null);
      }
    }

    public void SetPlayer(PlayerBehaviour playerBehaviour)
    {
      this.playerBehaviour = playerBehaviour;
    }

    void Update()
    {
      if (playerBehaviour.IsDead)
        return;
      CalculateScorePoints();
    }

    void CalculateScorePoints()
    {
      // Abs keeps the score positive whichever way y runs. For example, y = -40 with a factor of
      // 0.5 gives 20 points.
      SetPoints(Mathf.Abs(playerBehaviour.transform.position.y * gameConfig.PointsToMetersFactor));
    }

    public void SetPoints(float scoreValue)
    {
      currentScore = scoreValue;
      UpdateScoreView();
    }

    void UpdateScoreView()
    {
      HCommon.GameplayInterface.UpdateScore(Mathf.RoundToInt(currentScore));
    }

    public bool ShouldSpawnBonusGate()
    {
      return Mathematica.IsInRandomRoll(bonusGateSpawningChance);
    }

    public bool ShouldSpawnCoin()
    {
      return Mathematica.IsInRandomRoll(coinSpawningChance);
    }

    void OnSaveUpdate()
    {

    }
  }
}
