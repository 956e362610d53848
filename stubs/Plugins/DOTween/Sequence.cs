// Stand-in for the DOTween plug-in (written from its callers in src): a timeline of tweens played one
// after the other.
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>();
        private readonly List<float> offsets = new List<float>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal void Append(Tween t)
        {
            if (started)
            {
                UnityEngine.Debug.LogWarning("DOTween: a sequence that has started can't be changed");
                return;
            }
            DOTweenComponent.Remove(t);
            t.parent = this;
            offsets.Add(duration);
            children.Add(t);
            duration += t.loops < 0 ? t.delay + t.duration : t.FullDuration;
        }

        // An empty sequence does not start: it is killed.
        internal override bool Startup()
        {
            return children.Count > 0;
        }

        internal override void Apply(float ratio)
        {
            float p = ratio * duration;
            for (int i = 0; i < children.Count; i++)
            {
                if (p < offsets[i])
                {
                    break;
                }
                Tween c = children[i];
                if (p - offsets[i] >= c.FullDuration || (ratio >= 1f && c.loops < 0))
                {
                    c.Finish();
                }
                else
                {
                    c.Goto(p - offsets[i]);
                }
            }
        }

        internal override void Rewind()
        {
            // On each new loop every child captures its start values again from the target as it
            // now stands, whereas DOTween replays nested tweens from the values they captured when
            // they first started.
            foreach (Tween c in children)
            {
                c.started = false;
                c.complete = false;
                c.cycle = 0;
            }
        }

        internal override void OnKilled()
        {
            foreach (Tween c in children)
            {
                c.active = false;
            }
        }
    }
}
