// Stand-in for the DOTween plug-in (written from its callers in src): the ease curves, as ratio in,
// eased ratio out.
using System;

namespace DG.Tweening.Plugins
{
    internal static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.InBack:
                    const float s = 1.70158f;
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
                default:
                    return t;
            }
        }
    }
}
