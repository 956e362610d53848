// Stand-in for the DOTween plug-in (written from its callers in src): the tweens src starts on
// transforms, rigidbodies and materials, and DOKill by target.
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Kills the tweens whose target is this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTweenComponent.KillByTarget(target, complete);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            VectorOptions o = new VectorOptions(snapping);
            return Tweener.To(target, () => target.position, x => target.position = x, endValue, duration,
                (a, b, t) => ValuePlugins.Vector3(a, b, t, o));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            VectorOptions o = new VectorOptions(snapping);
            return Tweener.To(target, () => target.localPosition, x => target.localPosition = x, endValue, duration,
                (a, b, t) => ValuePlugins.Vector3(a, b, t, o));
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            VectorOptions o = new VectorOptions(snapping);
            return Tweener.To(target, () => target.localPosition.z,
                z => { Vector3 p = target.localPosition; p.z = z; target.localPosition = p; },
                endValue, duration, (a, b, t) => ValuePlugins.Float(a, b, t, o));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            VectorOptions o = new VectorOptions(false);
            return Tweener.To(target, () => target.localScale, x => target.localScale = x, endValue, duration,
                (a, b, t) => ValuePlugins.Vector3(a, b, t, o));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion startRotation = Quaternion.identity;
            Vector3 startEuler = Vector3.zero;
            Tweener tw = new Tweener(target, duration,
                () => { startRotation = target.localRotation; startEuler = target.localEulerAngles; return true; },
                t => target.localRotation = ValuePlugins.Rotation(startRotation, startEuler, endValue, mode, t));
            DOTweenComponent.Add(tw);
            return tw;
        }

        // Swings the local rotation towards the punch and back.
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 start = Vector3.zero;
            Tweener tw = new Tweener(target, duration,
                () => { start = target.localEulerAngles; return true; },
                t => target.localEulerAngles = start + ValuePlugins.Punch(punch, vibrato, elasticity, t));
            tw.ease = Ease.Linear;
            DOTweenComponent.Add(tw);
            return tw;
        }

        // Shakes the local rotation, ending where it began.
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90)
        {
            Vector3 start = Vector3.zero;
            Vector3[] points = null;
            Tweener tw = new Tweener(target, duration,
                () =>
                {
                    start = target.localEulerAngles;
                    points = ValuePlugins.ShakePoints(strength, vibrato, duration, randomness);
                    return true;
                },
                t => target.localEulerAngles = start + ValuePlugins.Shake(points, t));
            tw.ease = Ease.Linear;
            DOTweenComponent.Add(tw);
            return tw;
        }

        // A sequence that moves to endValue in numJumps hops of jumpPower height.
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            VectorOptions o = new VectorOptions(snapping);
            Vector3 start = Vector3.zero;
            // The hops come from one linear tweener that moves all axes at once, whereas DOTween's
            // DOLocalJump joins a linear move on X and Z with a Y tween that loops as a yoyo.
            Tweener jump = new Tweener(target, duration,
                () => { start = target.localPosition; return true; },
                t => target.localPosition = ValuePlugins.Jump(start, endValue, jumpPower, numJumps, t, o));
            jump.ease = Ease.Linear;
            Sequence s = DOTween.Sequence();
            s.target = target;
            s.Append(jump);
            return s;
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            VectorOptions o = new VectorOptions(false);
            // There is no HasProperty check: DOTween logs a missing material property and returns
            // null, while this stub builds and registers the tween anyway.
            return Tweener.To(target, () => target.GetFloat(property), x => target.SetFloat(property, x), endValue, duration,
                (a, b, t) => ValuePlugins.Float(a, b, t, o));
        }
    }
}
