// Stand-in for DOTween (DG.Tweening): DOTween.To, delegates, and the engine that ticks the active tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        static DOTween() { Hook(); }

        /// <summary>
        /// Tweens made by To have no target, so no DOKill call reaches them; DOTween likewise
        /// leaves them untargeted until SetTarget, which this stub does not offer.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Add(new TweenerCore<float>(null, () => getter(), v => setter(v), endValue, duration, (a, b, t) => a + (b - a) * t));

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Add(new TweenerCore<int>(null, () => getter(), v => setter(v), endValue, duration,
                (a, b, t) => (int)Math.Round(a + (b - a) * (double)t, MidpointRounding.AwayFromZero)));

        internal static T Add<T>(T tween) where T : Tween
        {
            Hook();
            active.Add(tween);
            return tween;
        }

        // Removing first keeps exactly one subscription and re-subscribes after EngineHost.Reset cleared the event.
        static void Hook()
        {
            EngineHost.Ticked -= Tick;
            EngineHost.Ticked += Tick;
        }

        // EngineHost.Reset drops the tweens of the old session.
        internal static void DropAll()
        {
            foreach (var t in active) t.alive = false;
            active.Clear();
        }

        static void Tick()
        {
            if (active.Count == 0) return;
            var now = active.ToArray();
            foreach (var t in now)
            {
                if (!t.alive) continue;
                if (t.TargetDestroyed) { t.alive = false; continue; }
                t.Advance(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            active.RemoveAll(t => !t.alive);
        }

        internal static void KillTarget(object target, bool complete)
        {
            foreach (var t in active.ToArray())
                if (t.alive && ReferenceEquals(t.target, target)) t.Kill(complete);
        }
    }
}
