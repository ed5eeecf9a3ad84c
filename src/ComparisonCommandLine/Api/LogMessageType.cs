/*
 * Kinds of log entry, from errors through verbose detail to progress.
 */
namespace ZalriLio.Flyway.Dev.CommandLineCapability.Api;

public enum LogMessageType
{
	Error,
	ImportantInfo,
	Verbose,
	Progress
}
