/*
 * Declares leveled logging that callers filter against the current LogLevel.
 */
namespace ZalriLio.Flyway.ComparisonCommandLine;

public interface ILogger
{
	LogLevel LogLevel { get; }
	void LogError(string message);
	void LogImportantInfo(string message);
	void LogVerbose(string message);
}
