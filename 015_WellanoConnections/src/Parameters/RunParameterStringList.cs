/*
 * String run parameter whose text holds a comma-separated list. TryParse stores the text
 * unchanged, and ParameterCsvStringToStringEnumerable later splits such text into single values
 * with a CSV line reader using ',' as the separator. As a runtime parameter it appears as scalar
 * Text under the same name.
 */
using System;
using System.Collections.Generic;
using Wellano.Common.Csv;
using Wellano.Extractors.Common;

namespace Wellano.Connections.Parameters
{
    public sealed class RunParameterStringList : RunParameterBase<string>
    {
        public override string Type => "List (string)";

        public RunParameterStringList(string name, string description, string propertyName, string defaultValue)
            : base(name, description, propertyName, defaultValue)
        {
        }

        /// <summary>
        /// Accepts any text; null becomes empty. Nothing is split here.
        /// </summary>
        public override bool TryParse(string? s)
        {
            this.Value = s ?? string.Empty;

            return true;
        }

        /// <summary>
        /// Lazy iterator: null or whitespace yields nothing. A newline is appended if missing so
        /// the last line is complete. Lines are then read both before and after FinalizeReader, and
        /// every value is yielded in order; for example a,b,c yields a, b and c.
        /// </summary>
        public static IEnumerable<string> ParameterCsvStringToStringEnumerable(string parameterValue)
        {
            if (string.IsNullOrWhiteSpace(parameterValue))
                yield break;

            if (!parameterValue.EndsWith(Environment.NewLine))
                parameterValue += Environment.NewLine;

            var Parser = new CsvLineReader(',', 128);
            char[] chars = parameterValue.ToCharArray();
            Parser.Feed(new ArraySegment<char>(chars, 0, chars.Length));
            foreach (var dataLine in Parser.Lines())
            {
                foreach (var value in dataLine)
                {
                    yield return value;
                }
            }

            Parser.FinalizeReader();
            foreach (var dataLine in Parser.Lines())
            {
                foreach (var value in dataLine)
                {
                    yield return value;
                }
            }
        }

        public override RuntimeParameter AsRuntimeParameter()
        {
            return new ScalarRuntimeParameter(Name, RuntimeParameterType.Text);
        }
    }
}
