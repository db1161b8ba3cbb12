// Stand-in for DOTween (DG.Tweening): Tween, Tweener, Sequence, eases and the settings chained on them.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InBack, OutBack, InOutBack }

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal object target;
        internal float delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool unscaled, active = true, playing = true, complete, sequenced;
        internal TweenCallback onComplete;

        internal abstract float FullDuration();
        // Moves to a position (seconds after the delay); reaching the end completes the tween.
        internal abstract void Goto(float position);

        public float Duration(bool includeLoops = true) { return includeLoops ? FullDuration() : FullDuration() / Math.Max(1, loops); }
        public bool IsPlaying() { return active && playing && !complete; }
        public void Play() { if (active) playing = true; }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !this.complete && !TargetDead()) Goto(FullDuration());
            active = false;
            TweenManager.Remove(this);
        }

        internal void Update(float dt)
        {
            if (!active || !playing || complete) return;
            if (delay > 0f) { delay -= dt; if (delay > 0f) return; dt = -delay; delay = 0f; }
            elapsed += dt;
            Goto(elapsed);
        }

        internal void Finish()
        {
            complete = true;
            if (!sequenced) { active = false; TweenManager.Remove(this); }
            TweenManager.Fire(onComplete);
        }

        internal bool TargetDead()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        internal virtual bool Has(object t) { return active && !complete && ReferenceEquals(target, t); }

        internal static float Evaluate(Ease e, float p)
        {
            const float s = 1.70158f, s2 = s * 1.525f, pi = MathF.PI;
            switch (e)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return 1f - MathF.Cos(p * pi / 2f);
                case Ease.OutSine: return MathF.Sin(p * pi / 2f);
                case Ease.InOutSine: return -0.5f * (MathF.Cos(pi * p) - 1f);
                case Ease.InQuad: return p * p;
                case Ease.InOutQuad: return p < 0.5f ? 2f * p * p : -1f + (4f - 2f * p) * p;
                case Ease.InBack: return p * p * ((s + 1f) * p - s);
                case Ease.OutBack: p -= 1f; return p * p * ((s + 1f) * p + s) + 1f;
                case Ease.InOutBack:
                    p *= 2f;
                    if (p < 1f) return 0.5f * (p * p * ((s2 + 1f) * p - s2));
                    p -= 2f; return 0.5f * (p * p * ((s2 + 1f) * p + s2) + 2f);
                default: return -p * (p - 2f); // OutQuad, DOTween's default ease
            }
        }
    }

    // A tween of one value: setup runs when it starts (after its delay), reads the start value and
    // gives the function that applies an eased 0..1 progress.
    public class Tweener : Tween
    {
        internal float duration;
        internal Func<Action<float>> setup;
        Action<float> apply;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target; this.duration = Math.Max(0f, duration); this.setup = setup;
            TweenManager.Add(this);
        }

        internal override float FullDuration() { return loops < 0 ? float.PositiveInfinity : duration * loops; }

        internal override void Goto(float position)
        {
            if (complete) return;
            if (apply == null) apply = setup != null ? setup() : (p => { });
            bool end = position >= FullDuration();
            int loop; float p;
            if (duration <= 0f || end) { loop = Math.Max(1, loops) - 1; p = 1f; }
            else { loop = (int)(position / duration); p = position / duration - loop; }
            // Incremental is treated like Restart here; DOTween shifts the values by the full
            // change on each loop.
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            apply(Evaluate(ease, p));
            if (end) Finish();
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween t)> items = new List<(float, Tween)>();
        float duration, lastInsert;

        internal Sequence() { TweenManager.Add(this); }

        /// <summary>
        /// Loops are ignored for a Sequence here; DOTween repeats a sequence as many times as
        /// SetLoops asks.
        /// </summary>
        internal override float FullDuration() { return duration; }

        public Sequence Append(Tween t) { return Insert(duration, t); }
        public Sequence Join(Tween t) { return Insert(lastInsert, t); }

        Sequence Insert(float at, Tween t)
        {
            TweenManager.Remove(t);
            t.sequenced = true;
            at = Math.Max(0f, at + t.delay); // a negative delay overlaps the tween with the one before
            t.delay = 0f;
            lastInsert = at;
            items.Add((at, t));
            duration = Math.Max(duration, at + t.FullDuration());
            return this;
        }

        internal override void Goto(float position)
        {
            if (complete) return;
            if (position > duration) position = duration;
            foreach (var (at, t) in items.ToArray())
            {
                if (!t.active || t.complete || position < at) continue;
                if (t.TargetDead()) { t.active = false; continue; } // dropped, the sequence goes on
                t.Goto(position - at);
            }
            if (position >= duration && !complete) Finish();
        }

        internal override bool Has(object target)
        {
            if (!active || complete) return false;
            foreach (var (_, t) in items) if (t.Has(target)) return true;
            return false;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }
}
