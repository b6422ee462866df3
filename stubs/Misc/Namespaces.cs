// Stand-in for the MiniJSON and PlayFabAnalytics namespaces: the game only names them in `using` lines,
// so each holds one internal marker type (a namespace with no type does not reach other assemblies).
namespace MiniJSON
{
	internal static class NamespaceMarker
	{
	}
}

namespace PlayFabAnalytics
{
	internal static class NamespaceMarker
	{
	}
}
