// Stand-in for the maker's namespaces that the game imports but takes nothing from (RRPlugin.Social, RRCommon, RRMessaging, LanvoFen, RR_INIReader): each holds one internal marker type so the namespace exists.
namespace RRPlugin.Social
{
	internal static class SocialNamespace
	{
	}
}

namespace RRCommon
{
	internal static class RRCommonNamespace
	{
	}
}

namespace RRMessaging
{
	internal static class RRMessagingNamespace
	{
	}
}

namespace LanvoFen
{
	internal static class LanvoFenNamespace
	{
	}
}

namespace RR_INIReader
{
	internal static class RRINIReaderNamespace
	{
	}
}
