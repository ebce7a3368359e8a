/*
 * Plain text run parameter: any input is accepted as the value, with null stored as empty. It is
 * exposed as a scalar Text runtime parameter under the parameter's name.
 */
using System;
using Wellano.Extractors.Common;

namespace Wellano.Connections.Parameters
{
    public sealed class RunParameterText : RunParameterBase<string>
    {
        public RunParameterText(string name, string description, string propertyName, string defaultValue)
            : base(name, description, propertyName, defaultValue)
        {
        }

        public override string Type => "Text";

        public override bool TryParse(string? s)
        {
            this.Value = s ?? string.Empty;
            return true;
        }

        public override RuntimeParameter AsRuntimeParameter()
        {
            return new ScalarRuntimeParameter(Name, RuntimeParameterType.Text);
        }
    }
}
