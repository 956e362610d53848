// Stand-in for the DOTween plug-in (written from its callers in src): the chained settings.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        // With false the tween stays alive (and IsComplete) after it ends.
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null)
            {
                t.autoKill = autoKillOnCompletion;
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
            }
            return t;
        }

        // -1 loops for ever; each loop restarts from the start values.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && !t.started)
            {
                t.loops = loops == 0 ? 1 : loops;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started)
            {
                t.delay = delay;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        // Adds a tween at the end of the sequence.
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s != null && t != null && s.active && t.active)
            {
                s.Append(t);
            }
            return s;
        }
    }
}
