/*
 * Abstracts reading one typed request, writing one result-or-error response, and emitting log
 * messages.
 */
using ZalriLio.Flyway.Dev.CommandLineCapability.Api;

namespace ZalriLio.Flyway.ComparisonCommandLine;

public interface IRequestIo
{
	Task<TRequest> ReadRequest<TRequest>();
	Task WriteResponse<TResult, TError>(ResultOrError<TResult, TError> response);
	Task WriteLog(LogMessage logMessage);
}
