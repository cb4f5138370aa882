/*
 * Serializable wrapper holding an array of Board values in a field named boards.
 */
using UnityEngine;
using System;
using EasyFeedback.Core;
using EasyFeedback.Core.Web;

namespace EasyFeedback.APIs
{
    [Serializable]
    public struct BoardCollection
    {
        [SerializeField]
        public Board[] boards;
    }
}
