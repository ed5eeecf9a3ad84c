/*
 * Forwards log and progress messages to IRequestIo as LogMessage records, dropping any whose level
 * is above the current LogLevel.
 */
using ZalriLio.Flyway.ComparisonCommandLine.Api.Progress;
using ZalriLio.Flyway.Dev.CommandLineCapability.Api;

namespace ZalriLio.Flyway.ComparisonCommandLine;

internal sealed class RequestLogger(IRequestIo requestIo) : ILogger, IProgress<ProgressMessage>
{
	/// <summary>
	/// Starts at Default (0) until SetLogLevel is called.
	/// </summary>
	public LogLevel LogLevel { get; private set; }

	public void LogError(string message)
	{
		// A message passes when LogLevel is at least its level; at Default, errors and important
		// info are written and verbose is dropped.
		if (LogLevel < LogLevel.Error) return;
		requestIo.WriteLog(new LogMessage(LogMessageType.Error, message));
	}

	public void LogImportantInfo(string message)
	{
		if (LogLevel < LogLevel.Default) return;
		requestIo.WriteLog(new LogMessage(LogMessageType.ImportantInfo, message));
	}

	public void LogVerbose(string message)
	{
		if (LogLevel < LogLevel.Verbose) return;
		requestIo.WriteLog(new LogMessage(LogMessageType.Verbose, message));
	}
	public void SetLogLevel(LogLevel logLevel)
	{
		LogLevel = logLevel;
	}

	public void Report(ProgressMessage value)
	{
		// Progress is filtered the same way as important info.
		if (LogLevel < LogLevel.Default) return;
		requestIo.WriteLog(new LogMessage(LogMessageType.Progress, value.Message, value.Percentage));
	}
}
