// Stand-in for the Chartboost ad SDK, which can't be had here: no ad is ever shown, so no
// impression is visible.
namespace Chartboost
{
    public static class CBBinding
    {
        public static bool isImpressionVisible()
        {
            return false;
        }
    }
}
