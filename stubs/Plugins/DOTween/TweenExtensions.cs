// Stand-in for the DOTween plug-in (written from its callers in src): controlling a tween; all of
// them accept null, as DOTween's do.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        // With complete, the tween first jumps to its end and fires OnComplete.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.Kill(complete);
            }
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.isPlaying = false;
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.isPlaying = true;
            }
            return t;
        }

        // False once the tween is killed.
        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        public static bool IsComplete(this Tween t)
        {
            return t != null && t.active && t.complete;
        }

        // For yield return: waits until the tween completes or is killed.
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return DOTweenComponent.Instance.StartCoroutine(DOTweenComponent.WaitForCompletion(t));
        }
    }
}
