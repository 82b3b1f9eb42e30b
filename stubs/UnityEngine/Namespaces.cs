// Stand-in for Unity namespaces that the scripts import but take no type from; each needs one type to exist.
namespace UnityEngine.Serialization { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms.Impl { internal static class NamespaceMarker { } }
namespace UnityEngine.Purchasing.Security { internal static class NamespaceMarker { } }
namespace UnityEngine.Networking { internal static class NamespaceMarker { } }
namespace UnityEngine.Video { internal static class NamespaceMarker { } }
namespace Parse.ParseSocialization { internal static class NamespaceMarker { } }
