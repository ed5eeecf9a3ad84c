/*
 * Holds either a result or an error; each factory fills one side and leaves the other at its
 * default.
 */
namespace ZalriLio.Flyway.Dev.CommandLineCapability.Api;

public sealed record ResultOrError<TResult, TError>(TResult? Result, TError? Error);

public static class ResultOrError
{
	public static ResultOrError<TResult, TError> FromResult<TResult, TError>(TResult result) => new(result, default);

	public static ResultOrError<TResult, TError> FromError<TResult, TError>(TError error) => new(default, error);
}
