/*
 * Places a collectible coin, removes it if it spawned on top of another collider, and on the
 * player's first touch adds one coin, plays a sound and flies the coin off past the top-right
 * screen corner. OnStart clamps the coin into the walls' inner spawning range before checking
 * overlaps, and the trigger handler uses isCollected so a coin counts once. The fly-off tween
 * reparents the coin to the camera, and its completion shakes the currency view and destroys the
 * coin.
 */
using System.Collections.Generic;
using DG.Tweening;
using H.Games.Ski2D.Auxiliaries;
using H.Games.Ski2D.Gameconfig;
using H.Games.Ski2D.Gameplay.Cameras;
using H.Games.Ski2D.Gameplay.Colliders.Specials;
using H.Games.Ski2D.Gameplay.Score;
using H.Games.Ski2D.Gameplay.Sounds;
using H.Games.Ski2D.Prefabs;
using H.Games.Ski2D.Tags;
using H.Common;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Colliders.Objects
{
  public class CoinBehaviour : BasicCollider
  {
    SkiGamestateController gamestateController;
    Camera mainCamera;
    bool isCollected;

    /// <summary>
    /// Fetched from the singleton on first access and cached after that.
    /// </summary>
    SkiGamestateController GamestateController
    {
      get
      {
        if (gamestateController == null)
          gamestateController = SkiSingleton<SkiGamestateController>.GetInstance();
        return gamestateController;
      }
    }

    protected override void OnStart()
    {
      mainCamera = SkiSingleton<GameplayCamera>.GetInstance().GetComponent<Camera>();
      MoveCoin();
      if (ShouldDestroyCoin())
        CollidersUtility.DestroyOrStoreInPool(gameObject);
    }

    void MoveCoin()
    {
      var walls = SkiSingleton<WallsCreator>.GetInstance();
      // Only x is clamped. For example, with a range of -3..3 a coin spawned at x = 4.2 moves to x
      // = 3 and keeps its y and z.
      if (!walls.innerSpawningRange.IsInRange(transform.position.x))
        transform.position = new Vector3(
          Mathf.Clamp(transform.position.x, walls.innerSpawningRange.Min, walls.innerSpawningRange.Max),
          transform.position.y,
          transform.position.z);
    }

    /// <summary>
    /// Returns true as soon as any overlapping object lacks the NotDestroyableOnRespawnPlow marker.
    /// A coin with no overlaps, or with overlaps only on marked objects, is kept.
    /// </summary>
    bool ShouldDestroyCoin()
    {
      IEnumerable<GameObject> overlappedObjects = CollidersUtility.GetOverlappedColliders(gameObject);
      foreach (var overlappedObject in overlappedObjects)
        if (overlappedObject.GetComponent<NotDestroyableOnRespawnPlow>() == null)
          return true;
      return false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
      if (!isCollected && CollidersUtility.IsCollidingPlayer(other))
      {
        GamestateController.AddCoins(1);
        PlaySound();
        PlayCollectAnimation();
        // Setting this flag stops later trigger entries during the fly-off from adding more coins
        // or replaying the effects.
        isCollected = true;
      }
    }

    void PlaySound()
    {
      var soundController = SkiSingleton<SoundsController>.GetInstance();
      soundController.PlaySound(SoundType.CoinCollect);
    }

    void PlayCollectAnimation()
    {
      // The target lies beyond the top-right corner by 30% of the screen width on both axes; for
      // example, 1080x1920 gives (1404, 2244). The negated camera z is used as the depth for
      // ScreenToWorldPoint.
      float marginOffScreen = Screen.width * 0.3f;
      Vector3 screenPosition = new Vector3(Screen.width + marginOffScreen, Screen.height + marginOffScreen, -mainCamera.transform.position.z);

      Vector3 worldPos = mainCamera.ScreenToWorldPoint(screenPosition);

      // With the camera as parent, the local-move tween follows the camera as it scrolls, which is
      // why the target is converted into camera-local space below.
      transform.SetParent(mainCamera.transform);

      var sprite = GetComponentInChildren<SpriteRenderer>().gameObject;
      sprite.layer = LayerMask.NameToLayer(LayersManager.layers[LayersType.TopCollider]);
      Sequence sequence = DOTween.Sequence();
      sequence.Append(transform.DOLocalMove(mainCamera.transform.InverseTransformPoint(worldPos), 1f).SetEase(Ease.InSine));
      // Squeezes the sprite's x scale to 0.15 and back in six 0.2 s yoyo loops, 1.2 s in all,
      // running alongside the 1 s move.
      sequence.Join(sprite.transform.DOScale(new Vector3(0.15f, 1f, 1f), 0.2f).SetEase(Ease.InSine).SetLoops(6, LoopType.Yoyo));

      var scoreController = SkiSingleton<ScoreController>.GetInstance();
      var coinField = scoreController.SoftCurrencyView;
      // When no soft currency view is found, the score controller's own object is used, so the
      // shake still has a target.
      if (coinField == null)
        coinField = scoreController.gameObject;

      sequence.OnComplete(() =>
      {
        // The shake is skipped while the view is already tweening, so coins collected close
        // together do not stack shakes, and the view's scale is reset to one when the shake ends.
        // The coin is destroyed in either case.
        if (coinField != null && !DOTween.IsTweening(coinField.transform))
          coinField.transform
          .DOShakeScale(1.5f, 0.5f)
          .OnComplete(() => coinField.transform.localScale = Vector3.one);
        Destroy(gameObject);
      });

      sequence.Play();
    }
  }
}
