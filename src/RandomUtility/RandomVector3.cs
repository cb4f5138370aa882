/*
 * Per-axis version of RandomFloat: x, y and z are each rolled between minValue and maxValue and
 * cached in hidden serialized fields. GetValue, the Vector3 conversion and ToString reuse that
 * roll until GetNewRandom rolls again.
 */
using System;
using UnityEngine;

namespace RandomUtility
{
    [Serializable]
    public class RandomVector3
    {
        [SerializeField, HideInInspector]
        private bool isInitialized;

        public Vector3 minValue = Vector3.zero;
        public Vector3 maxValue = Vector3.zero;
        
        [SerializeField, HideInInspector]
        private Vector3 currentValue = Vector3.zero;

        public Vector3 GetValue()
        {
            if (isInitialized)
                return currentValue;

            return GetNewRandom();
        }

        public Vector3 GetNewRandom()
        {
            // The axes are rolled independently, so the result can lie anywhere in the box spanned
            // by minValue and maxValue, not only on the line between them.
            currentValue.x = UnityEngine.Random.Range(minValue.x, maxValue.x);
            currentValue.y = UnityEngine.Random.Range(minValue.y, maxValue.y);
            currentValue.z = UnityEngine.Random.Range(minValue.z, maxValue.z);

            isInitialized = true;
            return currentValue;
        }

        public static implicit operator Vector3(RandomVector3 randomFloat)
        {
            return randomFloat.GetValue();
        }

        public override string ToString()
        {
            if (isInitialized)
                return currentValue.ToString();

            GetNewRandom();

            return currentValue.ToString();
        }
    }
}
