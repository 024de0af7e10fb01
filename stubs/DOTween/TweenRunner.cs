// Placeholder until the DOTween stand-in lands.
namespace DG.Tweening
{
    internal static class TweenRunner
    {
        internal static void Step(float dt) { }
        internal static void Clear() { }
    }
}
