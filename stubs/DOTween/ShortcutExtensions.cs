// Stand-in for DOTween (DG.Tweening): the shortcut extension methods (DOMove, DOScale, DOAnchorPos, DOKill, ...) on Transform, RectTransform and components.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener To(object target, float duration, Func<Action<float>> setup) { return new Tweener(target, duration, setup); }

        static Vector3 Lerp(Vector3 a, Vector3 b, float e) { return a + (b - a) * e; }

        /// <summary>
        /// snapping is ignored here; DOTween rounds the values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(t, duration, () => { Vector3 s = t.position; return e => t.position = Lerp(s, endValue, e); });
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return To(t, duration, () => { Vector3 s = t.localPosition; return e => t.localPosition = Lerp(s, endValue, e); });
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return To(t, duration, () => { Vector3 s = t.localScale; return e => t.localScale = Lerp(s, endValue, e); });
        }

        // Scale swings around its start value, fading out, and ends where it began.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return To(t, duration, () =>
            {
                Vector3 s = t.localScale;
                return p =>
                {
                    float w = MathF.Sin(p * MathF.PI * Math.Max(1, vibrato)) * (1f - p);
                    t.localScale = s + punch * (w < 0f ? w * elasticity : w);
                };
            }).SetEase(Ease.Linear);
        }

        /// <summary>
        /// randomness is ignored here and in DOShakeRotation, so every shake is alike; DOTween uses
        /// it to vary the shake direction.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return To(t, duration, () => { Vector3 s = t.localScale; return p => t.localScale = s + Shake(p, strength, vibrato, fadeOut); }).SetEase(Ease.Linear);
        }

        public static Tweener DOShakeRotation(this Transform t, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return To(t, duration, () =>
            {
                Quaternion s = t.localRotation;
                return p => t.localRotation = s * Quaternion.Euler(Shake(p, strength, vibrato, fadeOut));
            }).SetEase(Ease.Linear);
        }

        // A fixed pseudo-random wobble on each axis, zero at both ends.
        static Vector3 Shake(float p, float strength, int vibrato, bool fadeOut)
        {
            if (p >= 1f) return Vector3.zero;
            float f = MathF.PI * Math.Max(1, vibrato) * p, k = strength * (fadeOut ? 1f - p : 1f);
            return new Vector3(MathF.Sin(f * 1.00f), MathF.Sin(f * 1.37f + 1f), MathF.Sin(f * 0.73f + 2f)) * k;
        }

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration)
        {
            return To(t, duration, () => { Quaternion s = t.rotation; return e => t.rotation = Quaternion.SlerpUnclamped(s, endValue, e); });
        }

        // Adds the rotation step by step, so it blends with other rotations of the same transform.
        public static Tweener DOBlendableLocalRotateBy(this Transform t, Vector3 byValue, float duration)
        {
            return To(t, duration, () =>
            {
                float last = 0f;
                return e => { t.localRotation = t.localRotation * Quaternion.Euler(byValue * (e - last)); last = e; };
            });
        }

        public static int DOKill(this Component target, bool complete = false) { return TweenManager.Kill(target, complete); }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
        {
            return To(t, duration, () => { Vector2 s = t.anchoredPosition; return e => t.anchoredPosition = s + (endValue - s) * e; });
        }
    }
}
