/*
 * Turns run parameters, given as name/value string pairs, a raw JSON object, or both, into
 * mappings keyed by runtime parameter. BuildComplexParameterMapping fills RuntimeValue and
 * RuntimeIndex dictionaries. BuildSimpleMapping fills plain objects, and
 * BuildLegacyParameterMapping copies the pairs into a string dictionary. In each case the pairs
 * are processed before the JSON. Names not in the parameter set are ignored, while unsupported
 * parameter kinds or malformed values throw. GetRawJson and GetNvpString turn the stored input
 * back into text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Wellano.Common;
using Wellano.Common.Csv;
using Wellano.Extractors.Common;
using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence.Error;

namespace Wellano.Runtime.RunParameters;

public readonly struct ParameterProcessor
{
	/// <summary>
	/// Either source may be null, and each builder quietly skips a missing one.
	/// </summary>
	private readonly ValueTuple<string, string>[]? nameValuePairs;
	private readonly string? rawJson;

	public ParameterProcessor((string Key, string Value)[] kvps, string? json)
	{
		nameValuePairs = kvps;
		rawJson = json;
	}

	public ParameterProcessor((string Key, string Value)[] kvps)
	{
		rawJson = null;
		nameValuePairs = kvps;
	}

	public ParameterProcessor(string json)
	{
		nameValuePairs = null;
		rawJson = json;
	}

	public ComplexParameterMapping BuildComplexParameterMapping(IComplexRuntimeParameterSet parameterSet) {
		var valueMapping = new Dictionary<RuntimeParameter, RuntimeValue>();
		var indexMapping = new Dictionary<RuntimeParameter, RuntimeIndex>();
		// Pairs load first, and then the JSON processor works on the same two dictionaries. This
		// means the JSON sees any entries and indexes the pairs created.
		LoadNvps(valueMapping, indexMapping, parameterSet);
		LoadJson(valueMapping, indexMapping, parameterSet);
		return new ComplexParameterMapping(valueMapping, indexMapping);
	}

	public Dictionary<string, string>? BuildLegacyParameterMapping() {
		// Null or empty pairs yield null rather than an empty dictionary.
		if (nameValuePairs == null || nameValuePairs.Length == 0) {
			return null;
		}

		var map = new Dictionary<string, string>();
		IEnumerable<(string, string)>? nvpsOrEmpty = nameValuePairs;
		foreach ((string name, string value) in nvpsOrEmpty ?? Enumerable.Empty<(string, string)>()) {
			// Dictionary.Add throws ArgumentException on a repeated name, such as two pairs both
			// named "x".
			map.Add(name, value);
		}

		return map;
	}

	public Dictionary<RuntimeParameter, object?> BuildSimpleMapping(ComplexRuntimeParameterSet parameterSet) {
		var mapping = new Dictionary<RuntimeParameter, object?>();
		if (nameValuePairs != null) {
			foreach ((string name, string value) in nameValuePairs) {
				// A name outside the set is skipped silently.
				if (!parameterSet.TryGetValue(name, out RuntimeParameter? param)) {
					continue;
				}

				switch (param) {
					case ScalarRuntimeParameter scalarParam:
						try {
							// A String value is kept as is, and a Number is parsed with invariant
							// culture. A Boolean goes through bool.Parse, which accepts "true" or
							// "false" in any case.
							object? val = scalarParam.Type switch
							              {
								              RuntimeParameterType.String => value,
								              RuntimeParameterType.Number => ParseNumber(value),
								              RuntimeParameterType.Boolean => bool.Parse(value),
								              RuntimeParameterType.Record => throw new NotSupportedException(),
								              _ => throw new InvalidDataException(),
							              };
							// Add throws ArgumentException if the same parameter is mapped twice,
							// and that exception is not caught here.
							mapping.Add(scalarParam, val);
    						} catch (FormatException e) {
    							// Only format and invalid-operation failures are wrapped as
    							// value-format errors. The NotSupportedException for Record and
    							// the InvalidDataException for unknown types propagate unchanged.
    							throw ParameterException.ValueFormat(name, e);
    						} catch (InvalidOperationException e) {
    							throw ParameterException.ValueFormat(name, e);
    						}
    						break;
    					case ListRuntimeParameter listParam:
    						if (listParam.ScalarTemplate?.Type == RuntimeParameterType.String) {
    							// The stored value is a lazy iterator. The CSV split runs each
    							// time the mapping entry is enumerated, not here.
    							mapping.Add(listParam, ParameterCsvStringToStringEnumerable(value));
    							break;
    						}
    						throw ParameterException.NotSupported(param.Name);
    					default:
    						if (param == null) {
    							throw new InvalidOperationException("Parameter set contains a null value.");
    						}
    						throw ParameterException.NotSupported(param.Name);
    				}
				}
		}

		// JSON values are added after the pairs. A parameter given both ways makes Add throw
		// ArgumentException.
		if (rawJson != null) {
			using (StringReader reader = new StringReader(rawJson)) {
				var jsonReader = new JsonReader(reader);
				ReadSimpleJsonObject(parameterSet, mapping, jsonReader);
			}
		}

		return mapping;
	}

	public Dictionary<RuntimeParameter, object?> BuildSimpleMapping(
		in IComplexParameterizableObject parameterization,
		in ILog logger
	) {
		var log = logger.WithSource(nameof(ParameterProcessor));

		// Static extraction parameters come first, then dynamic ones, then custom ones, all merged
		// into one fresh set before mapping.
		RuntimeParameter[] extractionParams = parameterization.StaticExtractionParameters.Concat(parameterization.DynamicExtractionParameters).ToArray();
		int extractionParamCount = extractionParams.Length;
		log.Debug($"Found {extractionParamCount} extraction parameters.");
		ComplexRuntimeParameterSet customParams = parameterization.CustomParameters;
		int customParamCount = customParams.Count;
		log.Debug($"Found {customParamCount} custom parameters.");

		ComplexRuntimeParameterSet parameterSet = new ComplexRuntimeParameterSet();
		foreach (RuntimeParameter parameter in extractionParams) {
			parameterSet.Add(parameter);
		}

		foreach (RuntimeParameter parameter in customParams) {
			parameterSet.Add(parameter);
		}

		return BuildSimpleMapping(parameterSet);
	}

	/// <summary>
	/// Sign, decimal point and exponent are the only styles requested, with invariant culture. A
	/// parse failure becomes a FormatException, which the callers wrap as a value-format error.
	/// </summary>
	private static Number ParseNumber(string s) {
		 if (!Number.TryParse(s, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out Number? number)) {
			 throw new FormatException("The supplied value is not a valid number.");
		 }

		 return number.Value;
	}

	/// <summary>
	/// Processes a list of name-value pairs into runtime values and indexes for a complex parameter set.
	/// </summary>
	/// <param name="valueMapping">Where all of the parameter values are stored.</param>
	/// <param name="indexMapping">Where some parameters store shared indexes.</param>
	/// <param name="parameterSet">The set of (custom) parameters included.</param>
	private void LoadNvps(
	IDictionary<RuntimeParameter, RuntimeValue> valueMapping,
	IDictionary<RuntimeParameter, RuntimeIndex> indexMapping,
	IComplexRuntimeParameterSet parameterSet
) {
	// With no pairs, nothing is added to either dictionary.
	if (nameValuePairs == null) {
		return;
	}

	foreach ((string name, string value) in nameValuePairs) {
		// Unknown names and null entries are skipped here, whereas BuildSimpleMapping throws on a
		// null entry.
		if (!parameterSet.TryGetValue(name, out RuntimeParameter? param) || param is null) {
			continue;
		}

		if (param is ScalarRuntimeParameter scalarParam) {
			try {
				object? val = scalarParam.Type switch
				              {
					              RuntimeParameterType.String => value,
					              RuntimeParameterType.Number => ParseNumberLocal(value),
					              RuntimeParameterType.Boolean => bool.Parse(value),
					              RuntimeParameterType.Record => throw new NotSupportedException(),
					              _                           => throw new InvalidDataException(),
				              };
				// Each scalar is wrapped in its own RuntimeValueScalar, keyed by the parameter
				// itself.
				RuntimeValue runtimeValue = new RuntimeValueScalar { Value = val };
				valueMapping.Add(scalarParam, runtimeValue);
			} catch (FormatException e) {
				throw ParameterException.ValueFormat(name, e);
			} catch (InvalidOperationException e) {
				throw ParameterException.ValueFormat(name, e);
			}
		}
		else if (param is ListRuntimeParameter listParam) {
			var scalarTemplate = listParam.ScalarTemplate;
			if (scalarTemplate != null && scalarTemplate.Type == RuntimeParameterType.String) {
				// The index is looked up and stored under the list parameter, and the values under
				// its scalar template, as the JSON reader keeps them and the mapping reads them.
				if (!indexMapping.TryGetValue(listParam, out RuntimeIndex? runtimeIndex)) {
					// A list seen for the first time gets a root index with no parent, which
					// starts at Index -1 and Size 0.
					runtimeIndex = new RuntimeIndex(null);
					indexMapping.Add(listParam, runtimeIndex);
				}

				// The list value shares the index, so where each write lands depends on the
				// index's current position.
				RuntimeValueList runtimeValue = new RuntimeValueList(runtimeIndex);
				
				foreach (string v in ParameterCsvStringToStringEnumerable(value)) {
					// Each field appends a slot and moves to it before the write. For "a,b", Index
					// goes from -1 to 0 and stores a, then from 0 to 1 and stores b, leaving Size
					// at 2.
					runtimeIndex.Grow();
					runtimeValue.Value = v;
				}

				// The index is rewound to -1 so a later MoveNext reaches slot 0 first.
				runtimeIndex.ResetIndex();
				valueMapping.Add(scalarTemplate, runtimeValue);
			}
			else {
				throw ParameterException.NotSupported(param.Name);
			}
		}
		else {
			throw ParameterException.NotSupported(param.Name);
		}
	}
}

/// <summary>
/// This uses the same flags and failure as ParseNumber. LoadNvps calls this copy.
/// </summary>
private static Number ParseNumberLocal(string s) {
	if (!Number.TryParse(
		    s,
		    NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent,
		    CultureInfo.InvariantCulture,
		    out Number? number))
		throw new FormatException("The supplied value is not a valid number.");

	return number.Value;
}

	private static IEnumerable<string> ParameterCsvStringToStringEnumerable(string parameterValue) {
		// Null, empty or whitespace-only input yields no fields at all, rather than one empty
		// field.
		if (string.IsNullOrWhiteSpace(parameterValue)) {
			yield break;
		}

		CsvLineReader reader = new CsvLineReader(',', 128);
		char[] charData = parameterValue.ToCharArray();
		// This is an iterator, so nothing is fed until the first enumeration, and each enumeration
		// parses the string again.
		reader.Feed(charData);
		
		IEnumerable<IEnumerable<string>> enumerable = reader.Lines();
		foreach (IEnumerable<string> line in enumerable) {
			foreach (string field in line) {
				yield return field;
			}
		}

		// Lines the reader returned after Feed are yielded first. After FinalizeReader, a second
		// pass over Lines yields whatever the reader still held.
		reader.FinalizeReader();

		IEnumerable<IEnumerable<string>> enumerable2 = reader.Lines();
		foreach (IEnumerable<string> line in enumerable2) {
			foreach (string field in line) {
				yield return field;

			}
		}
	}

	/// <summary>
	/// Reads the members of one JSON object until ReadName returns null. Unknown names are skipped
	/// together with their values. Input that does not start an object leaves the mapping
	/// unchanged.
	/// </summary>
	private void ReadSimpleJsonObject(IComplexRuntimeParameterSet runtimeParameter, IDictionary<RuntimeParameter, object?> mapping, JsonReader reader) {
		if (!reader.ReadObjectStart()) {
			return;
		}

		while (true) {
			string name = reader.ReadName();
			if (name == null) {
				break;
			}

			if (!runtimeParameter.TryGetValue(name, out RuntimeParameter? parameterType)) {
				reader.Skip();
				continue;
			}

			switch (parameterType) {
				case ScalarRuntimeParameter scalarParam: {
					// Add throws if a pair already mapped this parameter.
					mapping.Add(scalarParam, ReadScalar(scalarParam.Type, reader));
					break;
				}
				case RecordRuntimeParameter:
					throw ParameterException.NotSupported("Record parameter are not supported currently.");
				case ListRuntimeParameter listParam: {
					ScalarRuntimeParameter? member = listParam.ScalarTemplate;
					// Only string-list templates pass. A null template also fails this pattern and
					// throws.
					if (member is not { Type: RuntimeParameterType.String }) {
						throw new ArgumentOutOfRangeException($"'{parameterType.Name}' was not expected / is not supported.");
					}

					mapping.Add(listParam, reader.ReadStrings());
					break;
				}
				default:
					throw new ArgumentOutOfRangeException($"'{parameterType.Name}' was not expected / is not supported.");
			}
		}
	}

	private static object ReadScalar(RuntimeParameterType t, JsonReader reader) {
		// Record and any other scalar types throw NotImplementedException.
		return t switch {
			RuntimeParameterType.String  => reader.ReadString(),
			RuntimeParameterType.Number  => reader.ReadNumber(),
			RuntimeParameterType.Boolean => reader.ReadBoolean(),
			_                            => throw new NotImplementedException($"{nameof(ScalarRuntimeParameter)} Type '{t}' is not implemented.")
		};
	}

	private void LoadJson(Dictionary<RuntimeParameter, RuntimeValue> valueMapping, Dictionary<RuntimeParameter, RuntimeIndex> indexMapping, IComplexRuntimeParameterSet parameterSet) {
		if (rawJson == null) {
			return;
		}

		// The JSON processor writes into the caller's dictionaries, so they already hold the
		// values loaded from the pairs.
		ComplexParametersProcessor jsonProcessor = new ComplexParametersProcessor(rawJson, valueMapping, indexMapping);
		jsonProcessor.BuildParameterMapping(parameterSet);
	}


	public string GetRawJson() {
		// Stored JSON is returned unchanged, even when pairs are also present.
		if (rawJson != null) {
			return rawJson;
		}

		var count = nameValuePairs?.Length ?? 0;
		if (count == 0 || nameValuePairs == null) {
			return "{}";
		}

		// The value is only an initial capacity, and checked makes an overflowing count throw
		// OverflowException.
		var sb = new System.Text.StringBuilder(checked(count * 32));
		
		var stringWriter = new StringWriter(sb);
		var jsonWriter = new JsonWriter(stringWriter);

		jsonWriter.WriteObjectStart();

		foreach ((var name, var value) in nameValuePairs) {
			jsonWriter.WriteNewMemberOrElement();
			// Each pair becomes one member whose value is written as a string, so ("a","1") yields
			// member a with value "1".
			jsonWriter.Write(name, value);
		}
		jsonWriter.WriteObjectEnd();
		// The writer is flushed before the builder is read, so no buffered text is lost.
		stringWriter.Flush();
		
		return sb.ToString();
	}

	public string? GetNvpString() {
		// Names and values are concatenated with no separator, so ("a","1") and ("b","2") give
		// "a1b2".
		if ( nameValuePairs != null ) return string.Join(string.Empty, nameValuePairs.SelectMany(t => t.Values()));

		return null;
	}
}

internal static class TupleExtensions
{
	/// <summary>
	/// Yields both elements of a same-typed pair in order, which lets SelectMany flatten the pairs.
	/// </summary>
	public static IEnumerable<T> Values<T>(this (T, T) item)
	{
		yield return item.Item1;
		yield return item.Item2;
	}
}
