// Stand-in for DOTween (DG.Tweening): the shortcut extension methods the game calls on components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float LerpF(float a, float b, float t) => a + (b - a) * t;
        static Vector3 LerpV(Vector3 a, Vector3 b, float t) => new Vector3(LerpF(a.x, b.x, t), LerpF(a.y, b.y, t), LerpF(a.z, b.z, t));
        static Color LerpC(Color a, Color b, float t) => new Color(LerpF(a.r, b.r, t), LerpF(a.g, b.g, t), LerpF(a.b, b.b, t), LerpF(a.a, b.a, t));
        static Color WithAlpha(Color c, float a) => new Color(c.r, c.g, c.b, a);

        static Tweener F(object target, Func<float> get, Action<float> set, float end, float duration)
            => DOTween.Add(new TweenerCore<float>(target, get, set, end, duration, LerpF));
        static Tweener V(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
            => DOTween.Add(new TweenerCore<Vector3>(target, get, set, end, duration, LerpV));
        static Tweener C(object target, Func<Color> get, Action<Color> set, Color end, float duration)
            => DOTween.Add(new TweenerCore<Color>(target, get, set, end, duration, LerpC));

        /// <summary>
        /// DOTween's move shortcuts, and Slider.DOValue, take an optional snapping flag, which none
        /// of these stubs have.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
            => V(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration)
            => F(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
            => F(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
            => V(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
            => F(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, endValue, duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
            => V(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration)
            => DOScale(t, new Vector3(endValue, endValue, endValue), duration);

        // A damped oscillation around the scale the tween starts from: about vibrato half-swings per second,
        // the swings back past the start scaled by elasticity; it ends exactly on the start scale.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            // DOTween builds a punch from straight keyframed segments rather than this sine, so
            // mid-tween scales differ, though start and end match.
            int swings = Math.Max(1, (int)Math.Round(vibrato * duration));
            float el = Math.Clamp(elasticity, 0f, 1f);
            return DOTween.Add(new TweenerCore<Vector3>(t, () => t.localScale, v => t.localScale = v, Vector3.zero, duration,
                (start, _, p) =>
                {
                    float w = (float)Math.Sin(Math.PI * swings * p) * (1f - p);
                    if (w < 0f) w *= el;
                    return new Vector3(start.x + punch.x * w, start.y + punch.y * w, start.z + punch.z * w);
                },
                start => start));
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
            => F(g, () => g.alpha, a => g.alpha = a, endValue, duration);
        public static Tweener DOFade(this Image i, float endValue, float duration)
            => F(i, () => i.color.a, a => i.color = WithAlpha(i.color, a), endValue, duration);
        public static Tweener DOFade(this Text x, float endValue, float duration)
            => F(x, () => x.color.a, a => x.color = WithAlpha(x.color, a), endValue, duration);
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
            => F(r, () => r.color.a, a => r.color = WithAlpha(r.color, a), endValue, duration);
        public static Tweener DOFade(this AudioSource s, float endValue, float duration)
            => F(s, () => s.volume, v => s.volume = v, endValue, duration);

        public static Tweener DOColor(this Image i, Color endValue, float duration)
            => C(i, () => i.color, c => i.color = c, endValue, duration);
        public static Tweener DOColor(this Text x, Color endValue, float duration)
            => C(x, () => x.color, c => x.color = c, endValue, duration);

        public static Tweener DOValue(this Slider s, float endValue, float duration)
            => F(s, () => s.value, v => s.value = v, endValue, duration);
        public static Tweener DOFillAmount(this Image i, float endValue, float duration)
            => F(i, () => i.fillAmount, v => i.fillAmount = Math.Clamp(v, 0f, 1f), endValue, duration);

        /// <summary>
        /// This returns nothing, whereas DOTween's DOKill returns the number of tweens it killed.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false) => DOTween.KillTarget(target, complete);
    }
}
