/*
 * Defines a word-counting request with its handler and exception handler, registers both in an
 * Autofac module, and runs them as the "count-words" verb of a command-line app that reads and
 * writes the console. The handler logs at verbose level, counts the words, reports 100 percent
 * progress and returns the count. Any failure becomes an error carrying the exception message.
 */
using Autofac;
using ZalriLio.Flyway.ComparisonCommandLine;
using ZalriLio.Flyway.ComparisonCommandLine.Api.Progress;

namespace Example;

public sealed record CountWordsRequest(string Text);

public sealed record CountWordsResponse(int Words);

public sealed record CountWordsError(string Message);

public sealed class CountWordsHandler(ILogger logger, IProgress<ProgressMessage> progress) : IRequestHandler<CountWordsRequest, CountWordsResponse>
{
	public Task<CountWordsResponse> HandleRequest(CountWordsRequest request, CancellationToken cancellationToken)
	{
		logger.LogVerbose($"Counting the words of {request.Text.Length} characters");
		// A null separator array splits on any whitespace, and RemoveEmptyEntries drops gaps, so "
		// a  b " gives 2 and empty text gives 0.
		var words = request.Text.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries).Length;
		progress.Report(new ProgressMessage("Counted", 100));
		return Task.FromResult(new CountWordsResponse(words));
	}
}

public sealed class CountWordsExceptionHandler : IRequestExceptionHandler<CountWordsError>
{
	public CountWordsError HandleException(Exception exception) => new(exception.Message);
}

public sealed class ExampleModule : Module
{
	protected override void Load(ContainerBuilder builder)
	{
		builder.RegisterType<CountWordsHandler>().As<IRequestHandler<CountWordsRequest, CountWordsResponse>>();
		builder.RegisterType<CountWordsExceptionHandler>().As<IRequestExceptionHandler<CountWordsError>>();
	}
}

public static class Program
{
	public static Task<int> Main(string[] args) =>
		new CommandLineCapabilityApp(RequestIo.FromExclusiveConsole())
			.WithAutofacModule<ExampleModule>()
			.WithRequest<CountWordsRequest, CountWordsResponse, CountWordsError>("count-words")
			.Run(args);
}
