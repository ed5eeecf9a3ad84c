/*
 * Log thresholds ordered Error < Default < Verbose, where Default is zero and so is the enum's
 * default value.
 */
namespace ZalriLio.Flyway.ComparisonCommandLine;

public enum LogLevel
{
	Error = -1,
	Default,
	Verbose
}
