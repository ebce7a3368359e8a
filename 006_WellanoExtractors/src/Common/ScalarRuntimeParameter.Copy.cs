/*
 * Builds scalar runtime parameters, the one-argument form with an empty description, and
 * deep-copies one by carrying over its name, description, type and external flag.
 */
namespace Wellano.Extractors.Common;

public partial class ScalarRuntimeParameter
{
    public ScalarRuntimeParameter(in string name) : base(name, string.Empty) { }

    public ScalarRuntimeParameter(in string name, in string description, in RuntimeParameterType type) : base(name, description)
    {
        Type = type;
    }

    public override object ObjectCopyDeep() => new ScalarRuntimeParameter(Name, Description, Type) { IsExternal = IsExternal };
}
