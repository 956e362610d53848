// Stand-in for the DOTween plug-in (written from its callers in src): options of a vector tween.
namespace DG.Tweening.Plugins.Options
{
    internal struct VectorOptions
    {
        // Round the values to whole numbers.
        internal bool snapping;

        internal VectorOptions(bool snapping)
        {
            this.snapping = snapping;
        }
    }
}
