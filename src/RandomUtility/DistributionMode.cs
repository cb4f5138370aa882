/*
 * Two sources for random distributions: a curve or a list.
 */
namespace RandomUtility
{
    public enum DistributionMode {
        Curve, List
    }
}
