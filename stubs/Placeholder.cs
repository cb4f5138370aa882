// Stand-in for Unity namespaces that src/ names only in using lines (no type of them is used): they must exist to resolve.
namespace UnityEngine.SocialPlatforms { public class Placeholder {} }
namespace UnityEngine.PlayerLoop { public class Placeholder {} }
namespace UnityEngine.Networking { public class Placeholder {} }
