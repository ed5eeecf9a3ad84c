/*
 * One log entry: its kind, its text and an optional percentage.
 */
namespace ZalriLio.Flyway.Dev.CommandLineCapability.Api;

public sealed record LogMessage(LogMessageType Type, string Message, int? Percentage = null);
