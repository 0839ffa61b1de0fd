// Stand-in for DOTween (DG.Tweening): the enums the scripts use, and the ease formulas.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// This stub holds only ten eases, with Linear at 0. DOTween's Ease starts with Unset and holds
    /// many more, so stored numeric values do not match.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        InQuad,
        OutQuad,
        InExpo,
        OutExpo,
        OutElastic,
        InBack,
        OutBack,
        OutBounce
    }

    // Restart is DOTween's default loop type.
    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast
    }

    // Robert Penner's easing equations on t in [0, 1].
    internal static class EaseCurve
    {
        internal static float Evaluate(Ease ease, float t, float overshoot, float period)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            switch (ease)
            {
                case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.InExpo: return MathF.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return 1 - MathF.Pow(2, -10 * t);
                case Ease.InBack: return t * t * ((overshoot + 1) * t - overshoot);
                case Ease.OutBack: t -= 1; return t * t * ((overshoot + 1) * t + overshoot) + 1;
                case Ease.OutBounce: return Bounce(t);
                case Ease.OutElastic:
                {
                    float amplitude = overshoot, p = period > 0 ? period : 0.3f, s;
                    if (amplitude < 1) { amplitude = 1; s = p / 4; }
                    else s = p / (2 * MathF.PI) * MathF.Asin(1 / amplitude);
                    return amplitude * MathF.Pow(2, -10 * t) * MathF.Sin((t - s) * 2 * MathF.PI / p) + 1;
                }
                default: return t;
            }
        }

        static float Bounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
