// Stand-in for the DOTween plug-in (written from its callers in src): HallUIHandler.cs imports this
// namespace but calls no path tween, so the path type is empty.
namespace DG.Tweening.Plugins.Core.PathCore
{
    internal class Path
    {
    }
}
