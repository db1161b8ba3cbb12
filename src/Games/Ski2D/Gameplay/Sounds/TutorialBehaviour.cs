/*
 * Fades the tutorial's child sprites, lines and texts in from transparent to opaque over
 * animationTime, starting on Awake, and destroys the object when it is no longer visible to any
 * camera.
 */
using System.Collections;
using H.Games.Ski2D.Extensions;
using UnityEngine;

namespace H.Games.Ski2D.Gameplay.Sounds
{
  public class TutorialBehaviour : MonoBehaviour
  {
    [SerializeField]
    float animationTime = 0.5f;

    void Awake()
    {
      StartCoroutine(PlayAnimation(animationTime));
    }

    IEnumerator PlayAnimation(float time)
    {
      var spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
      var lineRenderers = GetComponentsInChildren<LineRenderer>();
      var textRenderers = GetComponentsInChildren<TextMesh>();
      var currentTime = 0.0f;
      
      // currentTime is capped at animationTime, so alpha never exceeds 1. For example, with
      // animationTime 0.5 s, 0.25 s in gives alpha 0.5.
      while (currentTime <= animationTime)
      {
        currentTime = Mathf.Min(animationTime, currentTime + Time.deltaTime);
        float currentAlpha = currentTime / animationTime;
        ChangeSpritesColor(spriteRenderers, currentAlpha);
        ChangeLinesColor(lineRenderers, currentAlpha);
        ChangeTextsColor(textRenderers, currentAlpha);
        yield return null;
      }
    }

    void ChangeSpritesColor(SpriteRenderer[] renderers, float alpha)
    {
      foreach (var renderer in renderers)
      {
        renderer.color = renderer.color.MixColorAndAlpha(alpha);
      }
    }

    void ChangeLinesColor(LineRenderer[] renderers, float alpha)
    {
      foreach (var renderer in renderers)
      {
        // Every alpha key keeps its time but takes the same alpha, and the edited gradient is
        // assigned back to the renderer.
        Gradient gradient = renderer.colorGradient;
        GradientAlphaKey[] alphaKeys = gradient.alphaKeys;
        for (int i = 0; i < alphaKeys.Length; i++)
        {
          alphaKeys[i] = new GradientAlphaKey(alpha, alphaKeys[i].time);
        }
        gradient.alphaKeys = alphaKeys;
        renderer.colorGradient = gradient;
      }
    }

    void ChangeTextsColor(TextMesh[] renderers, float alpha)
    {
      foreach (var renderer in renderers)
      {
        renderer.color = renderer.color.MixColorAndAlpha(alpha);
      }
    }

    void OnBecameInvisible()
    {
      Destroy(gameObject);
    }
  }
}
