// Stand-in for DOTween (DG.Tweening): the DOTween and DOVirtual entry points and the tween loop, driven by the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static void Init() { TweenManager.Touch(); }
        public static Sequence Sequence() { return new Sequence(); }
        public static bool IsTweening(object targetOrId)
        {
            foreach (Tween t in TweenManager.tweens) if (t.Has(targetOrId)) return true;
            return false;
        }
    }

    public static class DOVirtual
    {
        // Unscaled by default, as the library's.
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            return new Tweener(null, delay, null).SetEase(Ease.Linear).SetUpdate(ignoreTimeScale).OnComplete(callback);
        }
    }

    internal static class TweenManager
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager() => EngineHost.Updated += Step;

        internal static void Touch() { }
        internal static void Add(Tween t) { tweens.Add(t); }
        internal static void Remove(Tween t) { tweens.Remove(t); }

        static void Step(float scaledDt, float unscaledDt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active) continue;
                if (t.TargetDead()) { t.active = false; Remove(t); continue; }
                t.Update(t.unscaled ? unscaledDt : scaledDt);
            }
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogError("DOTween callback error: " + e); }
        }

        // Kills the top-level tweens of one target (tweens nested in a Sequence are left alone, as the library does).
        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, target)) { t.Kill(complete); n++; }
            return n;
        }
    }
}

namespace DG.Tweening.Core
{
    // DOTween's Core namespace: the code imports it but uses nothing from it.
    internal static class CoreNamespace { }
}
