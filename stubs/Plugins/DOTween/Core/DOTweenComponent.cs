// Stand-in for the DOTween plug-in (written from its callers in src): the hidden object whose Update
// advances every playing tween by the frame's time.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public class DOTweenComponent : MonoBehaviour
    {
        private static DOTweenComponent instance;
        private static readonly List<Tween> tweens = new List<Tween>();

        internal static DOTweenComponent Instance
        {
            get
            {
                if (instance == null || instance.gameObject == null)
                {
                    // First use, or the engine was reset: tweens of the old run are dropped.
                    tweens.Clear();
                    GameObject go = new GameObject("[DOTween]");
                    go.hideFlags = HideFlags.HideAndDontSave;
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<DOTweenComponent>();
                }
                return instance;
            }
        }

        // A new top-level tween; it starts on the next update.
        internal static void Add(Tween t)
        {
            if (Instance != null)
            {
                tweens.Add(t);
            }
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        // Kills the top-level tweens of a target; returns how many.
        internal static int KillByTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        internal static IEnumerator WaitForCompletion(Tween t)
        {
            while (t != null && t.active && !t.complete)
            {
                yield return null;
            }
        }

        void Update()
        {
            float dt = Time.deltaTime;
            // Tweens made during this loop wait for the next frame.
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || !t.isPlaying || t.complete)
                {
                    continue;
                }
                t.elapsed += dt;
                t.Goto(t.elapsed);
                if (t.complete && t.autoKill)
                {
                    t.Kill(false);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}
