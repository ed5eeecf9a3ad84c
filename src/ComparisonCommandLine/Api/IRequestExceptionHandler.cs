/*
 * Maps any exception raised while serving a request to an error value.
 */
namespace ZalriLio.Flyway.ComparisonCommandLine;

public interface IRequestExceptionHandler<out TError>
{
	TError HandleException(Exception exception);
}
