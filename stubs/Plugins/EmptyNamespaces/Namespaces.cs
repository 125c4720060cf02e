// Stand-in for namespaces src imports but takes no type from (SimpleJSON, TMPro, Xft, PathologicalGames, GoogleMobileAds.Api, SocketIO).
namespace SimpleJSON { internal static class Placeholder { } }
namespace TMPro { internal static class Placeholder { } }
namespace Xft { internal static class Placeholder { } }
namespace PathologicalGames { internal static class Placeholder { } }
namespace GoogleMobileAds.Api { internal static class Placeholder { } }
namespace SocketIO { internal static class Placeholder { } }
