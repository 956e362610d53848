// Stand-in for the DOTween plug-in (written from its callers in src): tweens on UI elements.
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens an Image's color, alpha or fill, a RectTransform's anchored position and a Slider's
    /// value; each reads its start value when the tween starts, and the fill end is clamped to
    /// 0..1.
    /// </summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Tweener.To(target, () => target.color, x => target.color = x, endValue, duration, ValuePlugins.Color);
        }

        // Tweens the alpha only.
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            VectorOptions o = new VectorOptions(false);
            return Tweener.To(target, () => target.color.a,
                a => { Color c = target.color; c.a = a; target.color = c; },
                endValue, duration, (a, b, t) => ValuePlugins.Float(a, b, t, o));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            VectorOptions o = new VectorOptions(false);
            return Tweener.To(target, () => target.fillAmount, x => target.fillAmount = x, Mathf.Clamp01(endValue), duration,
                (a, b, t) => ValuePlugins.Float(a, b, t, o));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            VectorOptions o = new VectorOptions(snapping);
            return Tweener.To(target, () => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration,
                (a, b, t) => ValuePlugins.Vector2(a, b, t, o));
        }

        // Sets Slider.value over time (its onValueChanged fires as it moves).
        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            VectorOptions o = new VectorOptions(snapping);
            return Tweener.To(target, () => target.value, x => target.value = x, endValue, duration,
                (a, b, t) => ValuePlugins.Float(a, b, t, o));
        }
    }
}
