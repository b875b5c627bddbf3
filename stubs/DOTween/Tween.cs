// Stand-in for DOTween (DG.Tweening): Tween/Tweener, settings and control extensions.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool isIndependentUpdate, autoKill = true, alive = true, started, completed;
        internal TweenCallback onUpdate, onComplete;

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        internal abstract void Begin();
        internal abstract void Apply(float easedPosition);
        internal abstract void ApplyEnd();

        internal void Advance(float dt)
        {
            if (completed) return;
            if (!Guard(StartIfNeeded)) return;
            elapsed += dt;
            bool done = elapsed + 1e-5f >= duration;
            Action apply = done ? ApplyEnd : () => Apply(EaseCurves.Evaluate(ease, elapsed / duration));
            if (!Guard(apply)) return;
            Call(onUpdate);
            if (done) Finish();
        }

        void StartIfNeeded()
        {
            if (started) return;
            started = true;
            Begin();
        }

        void Finish()
        {
            completed = true;
            Call(onComplete);
            if (autoKill) alive = false;
        }

        internal void Kill(bool complete)
        {
            if (!alive) return;
            if (complete && !completed)
            {
                if (!TargetDestroyed && Guard(StartIfNeeded) && Guard(ApplyEnd))
                {
                    Call(onUpdate);
                    completed = true;
                    Call(onComplete);
                }
            }
            alive = false;
        }

        // A setter that fails (its object gone) kills the tween, as DOTween's safe mode does.
        bool Guard(Action a)
        {
            try { a(); return true; }
            catch (Exception e) { alive = false; Debug.LogError("DOTween: tween killed after an error: " + e); return false; }
        }

        static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogError("DOTween: callback error: " + e); }
        }
    }

    public abstract class Tweener : Tween { }

    internal sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T> endFromStart;
        T start, end;

        internal TweenerCore(object target, Func<T> getter, Action<T> setter, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T> endFromStart = null)
        {
            this.target = target; this.getter = getter; this.setter = setter; this.end = end;
            this.duration = Math.Max(0f, duration); this.lerp = lerp; this.endFromStart = endFromStart;
        }

        internal override void Begin()
        {
            start = getter();
            if (endFromStart != null) end = endFromStart(start);
        }

        internal override void Apply(float p) => setter(lerp(start, end, p));
        internal override void ApplyEnd() => setter(end);
    }

    /// <summary>
    /// Only ease, auto-kill, independent update and two callbacks can be set here; DOTween's
    /// SetLoops, SetDelay and SetTarget have no counterpart.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    /// <summary>
    /// Only IsActive and Kill exist here, whereas DOTween also offers Complete, Pause, Play and
    /// Restart on a tween.
    /// </summary>
    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) => t != null && t.alive;
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);
    }
}
