/*
 * Carries a JSON request/response protocol over three text streams: the whole input is one
 * request, and each response or log message is written as one JSON line on its own writer.
 * FromExclusiveConsole binds these streams to the process console and silences Console for any
 * other code.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using ZalriLio.Flyway.Dev.CommandLineCapability.Api;

namespace ZalriLio.Flyway.ComparisonCommandLine;

public sealed class RequestIo : IRequestIo
{
	private readonly TextReader _reader;
	private readonly TextWriter _outWriter;
	private readonly TextWriter _logWriter;

	internal RequestIo(TextReader reader, TextWriter outWriter, TextWriter logWriter)
	{
		_reader = reader;
		_outWriter = outWriter;
		_logWriter = logWriter;
	}

	public static RequestIo FromExclusiveConsole()
	{
		//Set IO so commands are using utf8
		Console.InputEncoding = System.Text.Encoding.UTF8;
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		// The streams are captured after setting the encodings so the kept writers use UTF-8, then
		// Console is swapped to null streams so stray Console output cannot mix with the JSON
		// lines.
		var requestIo = new RequestIo(Console.In, Console.Out, Console.Error);
		Console.SetIn(TextReader.Null);
		Console.SetOut(TextWriter.Null);
		Console.SetError(TextWriter.Null);
		return requestIo;
	}

	/// <summary>
	/// Fresh options are built on each access: enums as names, camelCase properties, and nulls
	/// omitted when writing.
	/// </summary>
	private static JsonSerializerOptions JsonOptions => new()
	{
		Converters = { new JsonStringEnumConverter() },
		PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
		DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
	};

	public async Task<TRequest> ReadRequest<TRequest>()
	{
		// Reads to the end of input, so the request is the entire stream; a JSON null literal
		// throws.
		return JsonSerializer.Deserialize<TRequest>(await _reader.ReadToEndAsync(), JsonOptions) ?? throw new JsonException("Null request");
	}

	public Task WriteResponse<TResult, TError>(ResultOrError<TResult, TError> response)
	{
		return _outWriter.WriteLineAsync(JsonSerializer.Serialize(response, JsonOptions));
	}

	public Task WriteLog(LogMessage logMessage)
	{
		return _logWriter.WriteLineAsync(JsonSerializer.Serialize(logMessage, JsonOptions));
	}
}
