/*
 * Serializable bucket that pairs a minimum and maximum value with a probability.
 */
using System;

namespace RandomUtility {
    [Serializable]
    public struct BucketProbabilityData {
        public float value_min, value_max, probability;
    }
}
