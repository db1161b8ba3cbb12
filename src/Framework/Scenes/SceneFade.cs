/*
 * Fades a CanvasGroup. Each frame Update moves alpha toward 1 while faded is positive and toward 0
 * otherwise. FadeIn and FadeOut switch the children and raycast blocking at once and change the
 * counter one frame later. Because the state is a counter, two FadeIn calls need two FadeOut calls
 * before alpha falls again.
 */
using UnityEngine;
using H.Framework.Utils;
using System.Collections;

namespace H.Framework.Scenes
{
	[RequireComponent (typeof(CanvasGroup))]
	public class SceneFade : CacheBehaviour
	{
		protected int faded;
		private CanvasGroup canvasGr;
		[SerializeField]
		private float fadeTime = 0.2f;

		private void Awake()
		{
			canvasGr = GetComponent<CanvasGroup>();
			SetChildrenActive(false);
		}

		private void Update()
		{			
				// With fadeTime 0.2 and a deltaTime of 0.02, alpha moves 0.1 per frame. Clamp01
				// holds it between 0 and 1, and deltaTime is scaled by Time.timeScale.
				canvasGr.alpha = Mathf.Clamp01 (canvasGr.alpha + (Time.deltaTime / fadeTime) * (faded > 0 ? 1 : -1));
		}

		public void FadeIn()
		{
			StartCoroutine(FadeInCor());
		}

		public void FadeOut()
		{
			StartCoroutine(FadeOutCor());
		}

		private IEnumerator FadeInCor()
		{
			canvasGr.blocksRaycasts = true;
			SetChildrenActive(true);
			yield return 0;
			faded++;
		}

		private IEnumerator FadeOutCor()
		{
			canvasGr.blocksRaycasts = false;
			SetChildrenActive(false);
			yield return 0;
			faded--;
		}

		private void SetChildrenActive(bool mode)
		{
			foreach (Transform child in this.transform)
			{
				child.gameObject.SetActive(mode);
			}
		}
	}
}
