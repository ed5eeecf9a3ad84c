/*
 * A progress report pairing a message with a completion percentage.
 */
namespace ZalriLio.Flyway.ComparisonCommandLine.Api.Progress;

public sealed record ProgressMessage(string Message, int Percentage);
