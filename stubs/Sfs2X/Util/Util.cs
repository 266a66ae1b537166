// Stand-in for the SmartFox 2X client: the game imports Sfs2X.Util but uses nothing from it.
namespace Sfs2X.Util
{
	internal static class Util
	{
	}
}
