/*
 * Turns a parsed request into a response asynchronously, honouring cancellation.
 */
namespace ZalriLio.Flyway.ComparisonCommandLine;

public interface IRequestHandler<in TRequest, TResponse>
{
	Task<TResponse> HandleRequest(TRequest request, CancellationToken cancellationToken);
}
