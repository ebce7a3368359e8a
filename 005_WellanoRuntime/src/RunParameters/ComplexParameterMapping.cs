/*
 * Gives read access to two parameter dictionaries. A scalar parameter resolves to the value stored
 * for it. A list parameter's RuntimeIndex is advanced through MoveNext. The dictionaries are kept
 * by reference, so they are read at lookup time and values seen may depend on where each index
 * currently stands.
 */
using System;
using System.Collections.Generic;
using Wellano.Extractors.Common;

namespace Wellano.Runtime.RunParameters
{
    public readonly struct ComplexParameterMapping
    {
        private readonly Dictionary<RuntimeParameter, RuntimeValue> valueMapping;
        private readonly Dictionary<RuntimeParameter, RuntimeIndex> indexMapping;

        public ComplexParameterMapping(Dictionary<RuntimeParameter, RuntimeValue> valueMapping, Dictionary<RuntimeParameter, RuntimeIndex> indexMapping)
        {
            this.valueMapping = valueMapping;
            this.indexMapping = indexMapping;
        }

        public object GetValueForParameter(RuntimeParameter runtimeParameter)
        {
            switch (runtimeParameter)
            {
                case ScalarRuntimeParameter scalarP:
                    // Only ScalarRuntimeParameter keys are looked up here; a scalar with no entry
                    // breaks out of the switch and ends in the null return below.
                    if (this.valueMapping.TryGetValue(key: scalarP, value: out var value)) return value.Value;
                    break;

                default:
                    // Every parameter that is not a ScalarRuntimeParameter throws rather than
                    // returning null.
                    throw new ArgumentOutOfRangeException(paramName: runtimeParameter.Name,
                        message: "Unknown runtime parameter type. New or changed types in Extractors must be added in Product to be supported.");
            }

            //in any other case
            return null;
        }

        public bool MoveNext(RuntimeParameter l)
        {
            // Returns false when the parameter has no index entry; otherwise it returns whatever
            // advancing its RuntimeIndex reports.
            return this.indexMapping.TryGetValue(key: l, value: out RuntimeIndex ri) && ri.MoveNext();
        }


    }
}
