/*
 * Three sources for random distributions: a curve, a list, or plain uniform draws between the min
 * and max values (Random).
 */
namespace RandomUtility
{
    public enum DistributionMode {
        Curve, List, Random
    }
}
