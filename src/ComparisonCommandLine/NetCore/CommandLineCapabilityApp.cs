/*
 * Assembles the process entry point: an Autofac container holds the request IO, one shared
 * RequestLogger and one Command per registered verb. Run builds the container, mounts those
 * commands under a root command, and invokes System.CommandLine with log-level, version, help,
 * debug, parse-error, exception and EULA handling. Output from the parser goes to the logger
 * instead of the response writer. Call WithAutofacModule and WithRequest before Run.
 */
using System.CommandLine;
using System.CommandLine.Builder;
using System.CommandLine.Invocation;
using System.CommandLine.Parsing;
using Autofac;
using ZalriLio.Flyway.ComparisonCommandLine.Api.Progress;

namespace ZalriLio.Flyway.ComparisonCommandLine;

public sealed class CommandLineCapabilityApp
{
	private readonly ContainerBuilder _containerBuilder;
	private readonly RequestLogger _logger;

	public CommandLineCapabilityApp(IRequestIo requestIo)
	{
		_logger = new RequestLogger(requestIo);
		_containerBuilder = new ContainerBuilder();
		_containerBuilder.RegisterInstance(requestIo).As<IRequestIo>().SingleInstance();
		// One instance serves both ILogger and progress, so the level set by middleware applies to
		// both.
		_containerBuilder.RegisterInstance(_logger).As<ILogger, IProgress<ProgressMessage>>().SingleInstance();
	}

	public CommandLineCapabilityApp WithAutofacModule<T>() where T : Autofac.Core.IModule, new()
	{
		_containerBuilder.RegisterModule<T>();
		return this;
	}

	public CommandLineCapabilityApp WithRequest<TRequest, TResponse, TError>(string verb)
	{
		// The request handler and exception handler for these types must come from a registered
		// module, or resolving the commands in Run fails.
		_containerBuilder.Register(ctx => new RequestCommand<TRequest, TResponse, TError>(
				verb,
				ctx.Resolve<IRequestIo>(),
				ctx.Resolve<IRequestExceptionHandler<TError>>(),
				ctx.Resolve<IRequestHandler<TRequest, TResponse>>()))
			.As<Command>().SingleInstance();
		return this;
	}

	public Task<int> Run(string[] args)
	{
		var container = _containerBuilder.Build();
		var commands = container.Resolve<IEnumerable<Command>>();
		var rootCommand = new RootCommand();
		foreach (var command in commands)
		{
			rootCommand.Add(command);
		}

		var commandLine = AddLogLevels(new CommandLineBuilder(rootCommand))
			.UseVersionOption()
			.UseHelp()
			.UseDebugCommandLinesFlag()
			.UseParseErrorReporting()
			.UseExceptionHandler()
			.UseEulaAgree()
			.Build();

		return commandLine.InvokeAsync(args, new LoggerToConsoleAdapter(_logger));
	}

	private CommandLineBuilder AddLogLevels(CommandLineBuilder builder)
	{
		var logLevelOption = new Option<LogLevel>(["--log-level"], () => LogLevel.Default, "Set the logging level");
		builder.Command.AddGlobalOption(logLevelOption);
		builder.AddMiddleware(
			(context, next) =>
			{
				// Configuration order sets the level before any handler logs; if no result is
				// found, the null falls back to Default.
				var logLevel = context.ParseResult.FindResultFor(logLevelOption)?.GetValueOrDefault<LogLevel>();
				_logger.SetLogLevel(logLevel.GetValueOrDefault());
				return next(context);
			}, MiddlewareOrder.Configuration);
		return builder;
	}
}
