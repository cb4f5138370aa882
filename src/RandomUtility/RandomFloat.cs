/*
 * Holds a float range and a cached roll inside it. GetValue, the implicit float conversion and
 * ToString roll once on first use, then return the same value until GetNewRandom rolls again.
 */
using System;
using UnityEngine;

namespace RandomUtility
{
    [Serializable]
    public class RandomFloat
    {
        public float minValue;
        public float maxValue;
        
        /// <summary>
        /// Serialized but hidden, so a rolled value and its flag are saved with the owning object.
        /// </summary>
        [SerializeField, HideInInspector]
        private float currentValue;
        
        [SerializeField, HideInInspector]
        private bool isInitialized;

        public float GetValue()
        {
            if (isInitialized) return currentValue;
            return GetNewRandom();
        }

        public float GetNewRandom()
        {
            currentValue = UnityEngine.Random.Range(minValue, maxValue);
            isInitialized = true;
            return currentValue;
        }

        public static implicit operator float(RandomFloat randomFloat)
        {
            return randomFloat.GetValue();
        }

        public override string ToString()
        {
            if (isInitialized) {
                return currentValue.ToString();
            }
            else {
                GetNewRandom();
                return currentValue.ToString();
            }
        }
    }
}
