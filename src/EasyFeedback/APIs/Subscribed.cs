/*
 * Serializable wrapper around a single public bool field named _value, with no other members.
 */
using System;
using UnityEngine;

namespace EasyFeedback.APIs
{
    /// <summary>
    /// One intent of this type is to cleanly represent
    /// and communicate that the value is either
    /// true or false, and nothing in between.
    /// </summary>
    [Serializable]
    public struct Subscribed
    {
        [SerializeField]
        public bool _value;
    }
}
