/*
 * Stores a minimum and a maximum limit that a property drawer can read from the marked field.
 */
using UnityEngine;

namespace RandomUtility
{
    public class RandomFloatRangeAttribute : PropertyAttribute
    {
        public float minLimit;
        public float maxLimit;

        public RandomFloatRangeAttribute(float minLimit, float maxLimit) {
            this.minLimit = minLimit;
            this.maxLimit = maxLimit;
        }
    }
}
