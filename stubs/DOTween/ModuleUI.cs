// Stand-in for DOTween's UI and audio modules (DG.Tweening): DOFade on AudioSource (volume) and CanvasGroup (alpha), DOFillAmount on Image.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this AudioSource t, float endValue, float duration)
        {
            return new Tweener(t, duration, () => { float s = t.volume; return e => t.volume = s + (endValue - s) * e; });
        }

        public static Tweener DOFade(this CanvasGroup t, float endValue, float duration)
        {
            return new Tweener(t, duration, () => { float s = t.alpha; return e => t.alpha = s + (endValue - s) * e; });
        }

        public static Tweener DOFillAmount(this Image t, float endValue, float duration)
        {
            return new Tweener(t, duration, () => { float s = t.fillAmount; return e => t.fillAmount = s + (endValue - s) * e; });
        }
    }
}
