/*
 * Serializable wrapper holding an array of List values in a field named lists.
 */
using System;
using EasyFeedback.Core;
using EasyFeedback.Core.Web;

namespace EasyFeedback.APIs
{
    [Serializable]
    public struct ListCollection
    {
        public List[] lists;
    }
}
