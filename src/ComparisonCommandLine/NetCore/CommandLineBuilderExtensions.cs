/*
 * Adds two global options to a System.CommandLine builder: a required EULA consent flag, and a
 * flag that launches a debugger before the command runs.
 */
using System.CommandLine;
using System.CommandLine.Builder;
using System.CommandLine.Invocation;

namespace ZalriLio.Flyway.ComparisonCommandLine;

internal static class CommandLineBuilderExtensions
{
	public static CommandLineBuilder UseEulaAgree(this CommandLineBuilder builder)
	{
		var eulaOption = new Option<bool>("--i-agree-to-the-eula", "By using this option you consent to the Zalrilio EULA found at https://www.eula.example/eula")
		{
			IsRequired = true
		};
		// Because the option is required and global, leaving it out makes parsing fail for every
		// command.
		builder.Command.AddGlobalOption(eulaOption);
		return builder;
	}

	public static CommandLineBuilder UseDebugCommandLinesFlag(this CommandLineBuilder builder)
	{
		var debugOption = new Option<bool>("--debug-command-lines", "Launch a debugger before the command runs");
		builder.Command.AddGlobalOption(debugOption);
		// This middleware runs ahead of the command handler, so a debugger can attach before the
		// request is handled.
		builder.AddMiddleware((context, next) =>
		{
			if (context.ParseResult.GetValueForOption(debugOption)) System.Diagnostics.Debugger.Launch();
			return next(context);
		});
		return builder;
	}
}
