// Stand-in for the SmartFox 2X client: the levels a log listener is added for.
namespace Sfs2X.Logging
{
	public enum LogLevel
	{
		DEBUG = 100,
		INFO = 200,
		WARN = 300,
		ERROR = 400,
	}
}
