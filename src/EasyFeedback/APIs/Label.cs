/*
 * Serializable containers for label data: LabelCollection wraps an array of Label values, and
 * LabelNames holds one string per label color.
 */
using System;
using UnityEngine;
using EasyFeedback.Core;
using EasyFeedback.Core.Serialization;
using UnityEngine.Scripting;

namespace EasyFeedback.APIs
{
    [Serializable]
    public struct LabelCollection
    {
        [SerializeField]
        public Label[] labels;
    }

    /// <summary>
    /// Preserve keeps this struct from being stripped as unused at build time, so serialization can
    /// still create it.
    /// </summary>
    [
        Serializable,
        Preserve
    ]
    public struct LabelNames
    {
        [SerializeField]
        public string green;
        [SerializeField]
        public string yellow;
        [SerializeField]
        public string orange;
        [SerializeField]
        public string red;
        [SerializeField]
        public string purple;
        [SerializeField]
        public string blue;
        [SerializeField]
        public string sky;
        [SerializeField]
        public string lime;
    }
}
