using UnityEngine;
using UnityEngine.Networking;
using EasyFeedback.Core.Serialization;

namespace EasyFeedback.Core.Web
{
    /// <summary>
    /// HTTP methods available to the web layer: GET, POST and PUT.
    /// </summary>
    public enum WebRequestMethod { GET, POST, PUT }
}
