/*
 * Presents an ILogger as the System.CommandLine console, sending every write from either stream to
 * LogError prefixed with the stream name, as in "out: Usage".
 */
using System.CommandLine;
using System.CommandLine.IO;

namespace ZalriLio.Flyway.ComparisonCommandLine;

internal sealed class LoggerToConsoleAdapter(ILogger logger) : IConsole
{
	public IStandardStreamWriter Out { get; } =
		new StandardStreamWriterAdapter("out", logger);
	public bool IsOutputRedirected => true;
	public IStandardStreamWriter Error { get; } =
		new StandardStreamWriterAdapter("error", logger);
	public bool IsErrorRedirected => true;
	public bool IsInputRedirected => true;

	private sealed class StandardStreamWriterAdapter(string streamName, ILogger logger) : IStandardStreamWriter
	{
		public void Write(string value)
		{
			// Logging these as errors lets help and parse messages pass at every defined log
			// level.
			logger.LogError($"{streamName}: {value}");
		}
	}
}
