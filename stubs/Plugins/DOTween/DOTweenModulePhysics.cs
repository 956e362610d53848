// Stand-in for the DOTween plug-in (written from its callers in src): tweens on a Rigidbody.
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Rotates a Rigidbody through MoveRotation, taking its start rotation when the tween starts
    /// rather than when it is made.
    /// </summary>
    public static class DOTweenModulePhysics
    {
        public static Tweener DORotate(this Rigidbody target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion startRotation = Quaternion.identity;
            Vector3 startEuler = Vector3.zero;
            Tweener tw = new Tweener(target, duration,
                () => { startRotation = target.rotation; startEuler = target.rotation.eulerAngles; return true; },
                t => target.MoveRotation(ValuePlugins.Rotation(startRotation, startEuler, endValue, mode, t)));
            DOTweenComponent.Add(tw);
            return tw;
        }
    }
}
