// Stand-in for the FyberPlugin and SimpleJSON packages: the game imports their namespaces but uses nothing from them.
namespace FyberPlugin
{
	internal static class FyberPluginNamespace
	{
	}
}

namespace SimpleJSON
{
	internal static class SimpleJsonNamespace
	{
	}
}
