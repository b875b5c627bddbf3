// Stand-in for DOTween (DG.Tweening): the Ease enum and the curves of the eases the game uses.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// This enum has nine members valued from 0, while DOTween's Ease has many more and starts with
    /// Unset, so the numeric values differ.
    /// </summary>
    public enum Ease { Linear, OutQuad, InCubic, OutCubic, InOutCubic, InQuint, InBack, OutBack, InOutBack }

    internal static class EaseCurves
    {
        const float S = 1.70158f, S2 = S * 1.525f;

        internal static float Evaluate(Ease e, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            float u = t - 1f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.OutQuad: return 1f - u * u;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f + u * u * u;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f + 4f * u * u * u;
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.InBack: return t * t * ((S + 1f) * t - S);
                case Ease.OutBack: return 1f + u * u * ((S + 1f) * u + S);
                case Ease.InOutBack:
                    float d = 2f * t;
                    if (d < 1f) return 0.5f * d * d * ((S2 + 1f) * d - S2);
                    d -= 2f;
                    return 0.5f * (d * d * ((S2 + 1f) * d + S2) + 2f);
                default: return t;
            }
        }
    }
}
