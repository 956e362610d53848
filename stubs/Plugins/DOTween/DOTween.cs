// Stand-in for the DOTween plug-in (written from its callers in src): the entry point, the callback
// type and the enums src names.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InBack,
        OutCirc
    }

    public enum RotateMode
    {
        // Shortest way to the end rotation.
        Fast,
        // From the start angles to the end angles, beyond 360 if asked.
        FastBeyond360,
        // The end value is added to the start, around the local axes.
        LocalAxisAdd
    }

    public static class DOTween
    {
        // An empty sequence, playing; an empty one ends (is killed) on its first update.
        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            DOTweenComponent.Add(s);
            return s;
        }
    }
}
