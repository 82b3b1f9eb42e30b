// Stand-in for the rules engine's namespaces that the scripts import but take no type from; each needs one type to exist.
namespace Handelabra.AeonsEnd.Common { internal static class NamespaceMarker { } }
namespace Handelabra.AeonsEnd.Common.Extensions { internal static class NamespaceMarker { } }
namespace Handelabra.AeonsEnd.Engine.Common { internal static class NamespaceMarker { } }
namespace Handelabra.AeonsEnd.Engine.Model.Cards { internal static class NamespaceMarker { } }
namespace Handelabra.TouchToPlay.Managers { internal static class NamespaceMarker { } }
namespace EngineCommon { internal static class NamespaceMarker { } }
