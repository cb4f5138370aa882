/*
 * Produces a cached random float from one of three sources chosen by mode: a weighted pick over
 * buckets built from an AnimationCurve, a weighted pick over a hand-set bucket list, or a plain
 * uniform roll between min_value and max_value. Value, the float conversion, ToString and the
 * MinValue and MaxValue getters roll once when nothing is cached, then reuse currentValue until
 * GetNewRandom is called. Curve buckets are built on the first curve roll or through
 * UpdateCurveBuckets, and totalProbability must match the buckets before an index is drawn.
 */
using System;
using UnityEngine;

namespace RandomUtility
{
    [Serializable]
    public class RandomFloatDistribution {
        public DistributionMode mode;
        public AnimationCurve curve;

        [SerializeField]
        private float min_value;

        [SerializeField]
        private float max_value;

        [SerializeField]
        private BucketProbabilityData[] probability_buckets;

        /// <summary>
        /// Sum of the non-negative bucket weights, used as the upper bound of the draw in
        /// RandomIndexFromBuckets.
        /// </summary>
        private float totalProbability;
        public int default_number_curve_buckets = 10;

        [SerializeField, HideInInspector]
        private float currentValue;

        /// <summary>
        /// Not serialized, so a newly loaded instance rolls again on its first read even though
        /// currentValue was saved.
        /// </summary>
        [HideInInspector]
        private bool has_value_set = false;

        [HideInInspector]
        private bool buckets_initialized = false;

        public float Value {
            get {
                return has_value_set ? currentValue : GetNewRandom();
            }
        }

        public static implicit operator float(RandomFloatDistribution randomFloat) {
            return randomFloat.Value;
        }

        /// <summary>
        /// The defaults mean keep the current setting: a null curve, a bucket count of zero or
        /// less, float.MaxValue for min and float.MinValue for max. The buckets and the total are
        /// rebuilt on every call.
        /// </summary>
        public void UpdateCurveBuckets(AnimationCurve new_curve = null, int number_of_buckets = 0, float new_min = float.MaxValue, float new_max = float.MinValue) {
            if (new_curve != null) {
                curve = new_curve;
            }

            if (number_of_buckets > 0) {
                default_number_curve_buckets = number_of_buckets;
            }

            if (new_min < float.MaxValue) {
                min_value = new_min;
            }

            if (new_max > float.MinValue) {
                max_value = new_max;
            }

            CreateBucketsFromCurve(curve, ref probability_buckets, default_number_curve_buckets);
            totalProbability = GetTotalProbabilityFromBuckets(probability_buckets);

            buckets_initialized = true;
        }

        /// <summary>
        /// Rolls first when nothing is cached. In List mode that roll replaces min_value with the
        /// smallest bucket value_min before it is returned.
        /// </summary>
        public float MinValue {
            get {
                if (has_value_set) {
                    return min_value;
                }
                else {
                    // this will cause currentValue to be set
                    GetNewRandom();
                    return min_value;
                }
            }
        }

        public float MaxValue {
            get {
                if (has_value_set) {
                    return max_value;
                }
                else {
                    // this will cause currentValue to be set
                    GetNewRandom();
                    return max_value;
                }
            }
        }

        public void SetMinMax(float min, float max) {
            min_value = min;
            max_value = max;
        }

        public float GetNewRandom() {
            int i = 0;
            switch (mode) {
                case DistributionMode.Curve:
                    // Curve buckets are built only once here, so later curve edits take effect
                    // only through UpdateCurveBuckets.
                    if (!buckets_initialized) {
                        CreateBucketsFromCurve(curve, ref probability_buckets, default_number_curve_buckets);
                        totalProbability = GetTotalProbabilityFromBuckets(probability_buckets);

                        buckets_initialized = true;
                    }

                    i = RandomIndexFromBuckets(probability_buckets, totalProbability);

                    BucketProbabilityData data = probability_buckets[i];
                    // Bucket bounds lie between 0 and 1, so the pick is remapped onto
                    // min_value..max_value. For example, 0.25 with a range of 10 to 20 gives 12.5.
                    float randomValue = UnityEngine.Random.Range(data.value_min, data.value_max);

                    // remap the random value 0 - 1 into min and max value
                    currentValue = Remap(randomValue, 0, 1, min_value, max_value);

                    break;
                case DistributionMode.List:
                    // List mode recomputes the range and the total on every roll, so edits to the
                    // bucket list apply at once. Bucket bounds are used directly, without
                    // remapping.
                    GetMinAndMaxFromBuckets(probability_buckets, ref min_value, ref max_value);
                    totalProbability = GetTotalProbabilityFromBuckets(probability_buckets);
                    i = RandomIndexFromBuckets(probability_buckets, totalProbability);

                    data = probability_buckets[i];
                    currentValue = UnityEngine.Random.Range(data.value_min, data.value_max);
                    break;
                case DistributionMode.Random:
                default:
                    currentValue = UnityEngine.Random.Range(min_value, max_value);
                    break;
            }

            has_value_set = true;
            return currentValue;
        }

        public override string ToString() {
            if (has_value_set) {
                return currentValue.ToString();
            }
            else {
                GetNewRandom();
                return currentValue.ToString();
            }
        }

        /// <summary>
        /// Splits 0..1 into equal slices and weights each slice by the average of the curve at its
        /// two ends, with negative curve values clamped to 0. With 2 buckets and curve values 0, 1
        /// and 1 at 0, 0.5 and 1, the buckets are [0,0.5] with weight 0.5 and [0.5,1] with weight
        /// 1.
        /// </summary>
        static void CreateBucketsFromCurve(AnimationCurve curve, ref BucketProbabilityData[] buckets, int number_of_buckets) {
            buckets = new BucketProbabilityData[number_of_buckets];

            float time_step = 1 / (float) number_of_buckets;

            float lastValue = 0;
            for (int i = 0; i < number_of_buckets + 1; i++) {
                if (i == 0) {
                    // cache the initial value
                    lastValue = Mathf.Clamp(curve.Evaluate(0), 0, float.MaxValue);
                }
                else {

                    float value = Mathf.Clamp(curve.Evaluate(i * time_step), 0, float.MaxValue);

                    BucketProbabilityData data = new BucketProbabilityData() {
                        value_min = (i - 1) * time_step,
                        value_max = i * time_step,
                        probability = (lastValue + value) / 2
                    };

                    buckets[i-1] = data;
                }
            }
        }

        /// <summary>
        /// Roulette pick: draws a point in 0..total and subtracts weights until the point falls
        /// inside one. With weights 0.5 and 1 and a draw of 0.8, the first check fails, 0.3
        /// remains, and index 1 is returned.
        /// </summary>
        static int RandomIndexFromBuckets(BucketProbabilityData[] buckets, float total_probability) {
            float random = UnityEngine.Random.Range(0, total_probability);

            for (int i = 0; i < buckets.Length; i++) {
                if (random < buckets[i].probability) {
                    return i;
                }
                else {
                    random -= buckets[i].probability;
                }
            }

            // Reached when the draw equals the total, because Random.Range on floats can return
            // its upper bound.
            return buckets.Length - 1;
        }

        public static float Remap(float value, float input_start, float input_stop, float output_start, float output_stop) {
            return ((value - input_start) / (input_stop - input_start)) * (output_stop - output_start) + output_start;
        }

        static float GetTotalProbabilityFromBuckets(BucketProbabilityData[] buckets) {
            float total_probability = 0;
            for (int i = 0; i < buckets.Length; i++) {
                total_probability += buckets[i].probability > 0 ? buckets[i].probability : 0;
            }

            return total_probability;
        }

        /// <summary>
        /// With an empty array, the outputs become float.MaxValue and float.MinValue.
        /// </summary>
        static void GetMinAndMaxFromBuckets(BucketProbabilityData[] buckets, ref float out_min, ref float out_max) {

            float min = float.MaxValue;
            float max = float.MinValue;
            for (int i = 0; i < buckets.Length; i++) {
                if (buckets[i].value_min < min) {
                    min = buckets[i].value_min;
                }

                if (buckets[i].value_max > max) {
                    max = buckets[i].value_max;
                }
            }

            out_min = min;
            out_max = max;
        }

    }

}
