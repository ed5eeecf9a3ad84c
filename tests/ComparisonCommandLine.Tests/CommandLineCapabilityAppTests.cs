/*
 * Runs a greeting verb end to end through CommandLineCapabilityApp with an in-memory reader and
 * writers, then checks the exit code, the JSON written to the output and the JSON log lines. Run
 * wires up the greet module and verb, splits the argument string on spaces, blocks on the returned
 * task and parses each log line. The handler writes one entry of each log kind and 50 percent
 * progress before it can throw, so the log tests see every type. The tests cover success, handler
 * and parse failures, log-level filtering, the required EULA option, and help or unknown-verb
 * text.
 */
using System.Text.Json;
using Autofac;
using Xunit;
using ZalriLio.Flyway.ComparisonCommandLine.Api.Progress;

namespace ZalriLio.Flyway.ComparisonCommandLine.Tests;

public sealed record GreetRequest(string Name);

public sealed record GreetResponse(string Greeting);

public sealed record GreetError(string Message);

public sealed class GreetHandler(ILogger logger, IProgress<ProgressMessage> progress) : IRequestHandler<GreetRequest, GreetResponse>
{
	public Task<GreetResponse> HandleRequest(GreetRequest request, CancellationToken cancellationToken)
	{
		logger.LogError("Error");
		logger.LogImportantInfo("ImportantInfo");
		logger.LogVerbose("Verbose");
		progress.Report(new ProgressMessage("Progress", 50));
		// An empty name throws here, after logging, so the failure test still produces log
		// entries.
		if (request.Name == "") throw new ArgumentException("No name");
		return Task.FromResult(new GreetResponse($"Hello, {request.Name}"));
	}
}

public sealed class GreetExceptionHandler : IRequestExceptionHandler<GreetError>
{
	/// <summary>
	/// Using the exception type name as the message lets tests match "ArgumentException" or
	/// "JsonException" exactly.
	/// </summary>
	public GreetError HandleException(Exception exception) => new(exception.GetType().Name);
}

public sealed class GreetModule : Module
{
	protected override void Load(ContainerBuilder builder)
	{
		builder.RegisterType<GreetHandler>().As<IRequestHandler<GreetRequest, GreetResponse>>();
		builder.RegisterType<GreetExceptionHandler>().As<IRequestExceptionHandler<GreetError>>();
	}
}

public sealed class CommandLineCapabilityAppTests
{
	private const string Ada = """{"name":"Ada"}""";

	private static (int ExitCode, string Output, JsonElement[] Log) Run(string input, string args)
	{
		var output = new StringWriter();
		var log = new StringWriter();
		var exitCode = new CommandLineCapabilityApp(new RequestIo(new StringReader(input), output, log))
			.WithAutofacModule<GreetModule>()
			.WithRequest<GreetRequest, GreetResponse, GreetError>("greet")
			.Run(args.Split(' ', StringSplitOptions.RemoveEmptyEntries))
			.GetAwaiter().GetResult();
		// Each log entry is one JSON object per line; dropping empty pieces stops a trailing
		// newline from becoming an unparsable entry.
		var lines = log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
		return (exitCode, output.ToString(), lines.Select(line => JsonDocument.Parse(line).RootElement).ToArray());
	}

	/// <summary>
	/// Joins every entry's message so a test can search for text wherever it was logged.
	/// </summary>
	private static string Messages(JsonElement[] log) => string.Concat(log.Select(line => line.GetProperty("message").GetString()));

	[Theory]
	[InlineData("greet --i-agree-to-the-eula")]
	[InlineData("greet --i-agree-to-the-eula --debug-command-lines")]
	public void VerbAnswersTheRequestWithItsResult(string args)
	{
		var (exitCode, output, _) = Run(Ada, args);

		Assert.Equal(0, exitCode);
		Assert.Equal("""{"result":{"greeting":"Hello, Ada"}}""", output.Trim());
	}

	[Theory]
	[InlineData("""{"name":""}""", "ArgumentException")]
	[InlineData("""{"name":""", "JsonException")]
	public void FailureIsAnsweredWithTheErrorOfTheExceptionHandler(string input, string error)
	{
		var (exitCode, output, _) = Run(input, "greet --i-agree-to-the-eula");

		Assert.Equal(1, exitCode);
		// The triple-dollar raw string keeps single braces literal, while {{{error}}} interpolates
		// the expected type name.
		Assert.Equal($$$"""{"error":{"message":"{{{error}}}"}}""", output.Trim());
	}

	/// <summary>
	/// Error keeps only errors; Default adds ImportantInfo and Progress but drops Verbose; Verbose
	/// keeps all four, in the order they were logged.
	/// </summary>
	[Theory]
	[InlineData("Error", "Error")]
	[InlineData("Default", "Error ImportantInfo Progress")]
	[InlineData("Verbose", "Error ImportantInfo Verbose Progress")]
	public void LogsAndProgressReachTheLogFilteredByLogLevel(string logLevel, string types)
	{
		var (_, _, log) = Run(Ada, $"greet --i-agree-to-the-eula --log-level {logLevel}");

		Assert.Equal(types, string.Join(' ', log.Select(line => line.GetProperty("type").GetString())));
		// Only when Progress entries pass the filter must some entry carry percentage 50.
		Assert.Equal(types.Contains("Progress"), log.Any(line => line.TryGetProperty("percentage", out var percentage) && percentage.GetInt32() == 50));
	}

	[Fact]
	public void WithoutEulaAgreementTheRequestIsNotHandled()
	{
		var (exitCode, output, log) = Run(Ada, "greet");

		// Without the required option the parser rejects the call, so nothing reaches the output
		// and the complaint appears only in the log.
		Assert.NotEqual(0, exitCode);
		Assert.Empty(output);
		Assert.Contains("Option '--i-agree-to-the-eula' is required.", Messages(log));
	}

	[Theory]
	[InlineData("--help", "Usage:")]
	[InlineData("shout --i-agree-to-the-eula", "Unrecognized command or argument 'shout'")]
	public void HelpAndParseErrorsGoToTheLogNotToTheOutput(string args, string text)
	{
		var (_, output, log) = Run(Ada, args);

		Assert.Empty(output);
		Assert.Contains(text, Messages(log));
	}
}
