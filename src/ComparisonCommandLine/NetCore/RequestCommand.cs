/*
 * Defines a verb command whose handler reads one request and runs the request handler with the
 * invocation's cancellation token. On success it writes a result response with exit code 0; any
 * exception, including malformed input or cancellation, gives exit code 1 and a mapped error
 * response.
 */
using System.CommandLine;
using System.CommandLine.Invocation;
using ZalriLio.Flyway.Dev.CommandLineCapability.Api;

namespace ZalriLio.Flyway.ComparisonCommandLine;

internal sealed class RequestCommand<TRequest, TResponse, TError> : Command
{
	public RequestCommand(
		string name,
		IRequestIo requestIo,
		IRequestExceptionHandler<TError> exceptionHandler,
		IRequestHandler<TRequest, TResponse> requestHandler)
		: base(name)
	{
		this.SetHandler(async (InvocationContext context) =>
		{
			var cancellationToken = context.GetCancellationToken();
			try
			{
				var request = await requestIo.ReadRequest<TRequest>();
				var response = await requestHandler.HandleRequest(request, cancellationToken);
				await requestIo.WriteResponse(ResultOrError.FromResult<TResponse, TError>(response));
				context.ExitCode = 0;
			}
			catch (Exception exception)
			{
				// The exit code is set first, so it stands even if mapping or writing the error
				// throws.
				context.ExitCode = 1;
				var error = exceptionHandler.HandleException(exception);
				await requestIo.WriteResponse(ResultOrError.FromError<TResponse, TError>(error));
			}
		});
	}
}
