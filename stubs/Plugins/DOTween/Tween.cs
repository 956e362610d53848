// Stand-in for the DOTween plug-in (written from its callers in src): a tween's timing (delay, loops,
// ease), its start on the first update after the delay, completion and kill.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal Ease ease;
        internal bool autoKill = true;
        internal bool isPlaying = true;
        internal bool active = true;
        internal bool started;
        internal bool complete;
        internal float elapsed;
        internal int cycle;
        internal Sequence parent;
        internal TweenCallback onComplete;

        // Delay plus all loops; infinite for loops < 0.
        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
        }

        // Captures start values; false if the target is gone.
        internal abstract bool Startup();

        // Puts the target at the eased ratio of one cycle (0 = start, 1 = end).
        internal abstract void Apply(float ratio);

        // Called when a new loop starts.
        internal virtual void Rewind()
        {
        }

        internal bool TargetGone()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        // Moves to time t since the tween began (delay included).
        internal void Goto(float t)
        {
            if (!active || complete || t < delay)
            {
                return;
            }
            if (TargetGone())
            {
                active = false;
                return;
            }
            if (!started)
            {
                started = true;
                if (!Startup())
                {
                    active = false;
                    return;
                }
            }
            float local = t - delay;
            if (loops >= 0 && local >= duration * loops)
            {
                Finish();
                return;
            }
            int c = duration > 0 ? (int)(local / duration) : 0;
            if (c != cycle)
            {
                cycle = c;
                Rewind();
            }
            float ratio = duration > 0 ? (local - c * duration) / duration : 1f;
            Apply(Easing.Evaluate(ease, ratio));
        }

        // Goes to the end and fires OnComplete.
        internal void Finish()
        {
            if (!active || complete)
            {
                return;
            }
            if (!started)
            {
                started = true;
                if (TargetGone() || !Startup())
                {
                    active = false;
                    return;
                }
            }
            Apply(Easing.Evaluate(ease, 1f));
            complete = true;
            if (onComplete != null)
            {
                try
                {
                    onComplete();
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogException(ex);
                }
            }
        }

        internal void Kill(bool completeFirst)
        {
            if (!active)
            {
                return;
            }
            if (completeFirst)
            {
                Finish();
            }
            active = false;
            OnKilled();
        }

        internal virtual void OnKilled()
        {
        }
    }

    // A tween of one value of one target.
    public class Tweener : Tween
    {
        private readonly Func<bool> startup;
        private readonly Action<float> apply;

        internal Tweener(object target, float duration, Func<bool> startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            ease = Ease.OutQuad;
        }

        internal override bool Startup()
        {
            return startup();
        }

        internal override void Apply(float ratio)
        {
            apply(ratio);
        }

        // Registers a tween from the getter's value at start to endValue.
        internal static Tweener To<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp)
        {
            T start = default(T);
            Tweener t = new Tweener(target, duration,
                () => { start = getter(); return true; },
                r => setter(lerp(start, endValue, r)));
            DOTweenComponent.Add(t);
            return t;
        }
    }
}
