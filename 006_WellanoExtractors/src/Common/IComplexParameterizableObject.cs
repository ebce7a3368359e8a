using System;
using Wellano.Logging;

namespace Wellano.Extractors.Common
{
    /// <summary>
    /// An object whose settings runtime parameters can change.
    /// </summary>
    public interface IComplexParameterizableObject
    {
        ComplexRuntimeParameterSet StaticExtractionParameters { get; }

        ComplexRuntimeParameterSet DynamicExtractionParameters { get; }

        ComplexRuntimeParameterSet CustomParameters { get; }

        void SetParameters(in ComplexRuntimeParameterSet runtimeParameters);

        void ApplyCustomParameterValues(in Func<RuntimeParameter, object> provideValue, in ILog logger);

        void ApplyParameterValues(in Func<RuntimeParameter, object> provideValue, in ILog logger);
    }

    /// <summary>
    /// Runtime parameters found by name, a dotted name reaching into records and lists.
    /// </summary>
    public interface IComplexRuntimeParameterSet
    {
        RuntimeParameter this[string name] { get; }

        bool TryGetValue(string name, out RuntimeParameter runtimeParameter);
    }
}
