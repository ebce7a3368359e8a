/*
 * Parses a JSON text against a tree of runtime parameter templates and fills two caller-supplied
 * dictionaries. Record parameters are walked recursively. Top-level scalars are stored as
 * RuntimeValueScalar. Each list parameter gets one RuntimeIndex, chained to a parent index when
 * the list is nested. Scalars inside lists, whether list items or fields of records in a list, get
 * a RuntimeValueList bound to that index. Each list element grows its index before its value is
 * assigned, and the index is reset once its array has been read. BuildParameterMapping is the only
 * entry point.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Wellano.Extractors.Common;
using Wellano.Json;

namespace Wellano.Runtime.RunParameters
{

    public readonly struct ComplexParametersProcessor
    {
        private readonly string json;
        private readonly Dictionary<RuntimeParameter, RuntimeValue> valueMapping;
        private readonly Dictionary<RuntimeParameter, RuntimeIndex> indexMapping;

        private Dictionary<string, Collection<Collection<Tuple<string, object>>>> Tables { get; }

        public ComplexParametersProcessor(string j,
            Dictionary<RuntimeParameter, RuntimeValue> vm, Dictionary<RuntimeParameter, RuntimeIndex> im)
        {
            this.Tables = new Dictionary<string, Collection<Collection<Tuple<string, object>>>>();
            this.json = j;
            this.indexMapping = im;
            this.valueMapping = vm;
        }

        public void BuildParameterMapping(IComplexRuntimeParameterSet parameterSet)
        {
            // An empty or whitespace-only JSON string leaves both dictionaries untouched.
            if (string.IsNullOrWhiteSpace(this.json))
            {
                return;
            }

            using StringReader sr = new StringReader(this.json);
            JsonReader r = new JsonReader(sr);
            // The boolean result of the top-level read is discarded here.
            ReadJsonObject(parameterSet, r);
        }

        //record
        private bool ReadJsonObject(IComplexRuntimeParameterSet runtimeParameter, JsonReader reader)
        {
            // Returns false without reading names when ReadObjectStart reports no object.
            if (!reader.ReadObjectStart())
                return false;

            String name;
            // Consumes name/value pairs until ReadName returns null. Each value is read by the
            // branch that matches the template found under that name.
            while ((name = reader.ReadName()) is not null)
            {
                RuntimeParameter sub = runtimeParameter[name];
                switch (sub)
                {
                    case ScalarRuntimeParameter sp:
                        ReadScalar(sp, reader);
                        break;

                    case RecordRuntimeParameter rp:
                        ReadJsonObject(rp, reader);
                        break;

                    case ListRuntimeParameter lp:
                        // Lists read from a plain record have no parent index, so null is passed
                        // as the parent.
                        ReadList(lp, null, reader);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("'" + sub.Name + "' was not expected / is not supported.");
                }
            }

            return true;
        }

        //list<record>
        private bool ReadJsonObjectForList(IComplexRuntimeParameterSet recordTemplate, RuntimeIndex runtimeIndex, JsonReader reader)
        {
            if (!reader.ReadObjectStart())
                return false;

            // Grows the list's index once per record object before its fields are read, so all
            // fields of this record are assigned at the same position.
            runtimeIndex.Grow();

            String name;
            while ((name = reader.ReadName()) is not null)
            {
                RuntimeParameter subParameter = recordTemplate[name];
                switch (subParameter)
                {
                    case ScalarRuntimeParameter scalarR:
                        // The first record that carries this field creates a RuntimeValueList
                        // bound to the list's index. Later records reuse that same list value, and
                        // each sets Value again after its own Grow.
                        if (!this.valueMapping.TryGetValue(key: scalarR, value: out RuntimeValue listValue))
                        {
                            listValue = new RuntimeValueList(runtimeIndex);
                            this.valueMapping.Add(key: scalarR, value: listValue);
                        }
                        listValue.Value = ReadScalarRaw(scalarR.Type, reader);
                        break;

                    case RecordRuntimeParameter rp:
                        // Nested records inside a list element share the enclosing list's index
                        // rather than getting one of their own.
                        this.ReadJsonObjectForList(rp, runtimeIndex, reader);
                        break;

                    case ListRuntimeParameter lp:
                        this.ReadList(lp, runtimeIndex, reader);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException("'" + subParameter.Name + "' was not expected / is not supported.");
                }
            }

            return true;
        }

        //list
        private bool ReadList(ListRuntimeParameter listTemplate, RuntimeIndex parent, JsonReader reader)
        {
            // A list template seen again reuses its existing index. That index keeps the parent it
            // was given when first created.
            if (!this.indexMapping.TryGetValue(key: listTemplate, value: out RuntimeIndex runtimeIndex))
            {
                runtimeIndex = new RuntimeIndex(parent);
                this.indexMapping.Add(key: listTemplate, value: runtimeIndex);
            }

            // When this list is nested, the parent index is grown before this list's items are
            // read.
            parent?.Grow();
            bool res;

            if (listTemplate.ScalarTemplate != null)
            {
                // Item values for a scalar list are keyed by the list's ScalarTemplate, not by the
                // list parameter itself.
                if (!this.valueMapping.TryGetValue(key: listTemplate.ScalarTemplate, value: out RuntimeValue rvl))
                {
                    rvl = new RuntimeValueList(runtimeIndex);
                    this.valueMapping.Add(key: listTemplate.ScalarTemplate, value: rvl);
                }

                switch (listTemplate.ScalarTemplate.Type)
                {
                    case RuntimeParameterType.String:
                        // For each string item, the index is grown first and then the value is
                        // assigned. For example, ["a","b"] grows it twice and assigns "a" then
                        // "b".
                        res = reader.ReadStrings(s =>
                        {
                            runtimeIndex.Grow();
                            rvl.Value = s;
                        });
                        break;

                    case RuntimeParameterType.Number:
                        res = reader.ReadNumbers(n =>
                        {
                            runtimeIndex.Grow();
                            rvl.Value = n;
                        });
                        break;

                    case RuntimeParameterType.Boolean:
                        res = reader.ReadBooleans(b =>
                        {
                            runtimeIndex.Grow();
                            rvl.Value = b;
                        });
                        break;

                    default:
                        throw new NotImplementedException($"ScalarRuntimeParameter Type '{listTemplate.ScalarTemplate.Type}' is not implemented.");
                }


                // The index is reset after the whole array has been consumed.
                runtimeIndex.ResetIndex();
            }
            else if (listTemplate.RecordTemplate != null)
            {
                // A lambda in a struct instance member cannot capture this, so a copy is taken.
                // The copy still points to the same dictionaries, so additions made through it
                // land in the shared mappings.
                ComplexParametersProcessor t = this;
                res = reader.ReadArray(r =>
                {
                    return t.ReadJsonObjectForList(listTemplate.RecordTemplate, runtimeIndex, r);
                });
                runtimeIndex.ResetIndex();
            }
            else if (listTemplate.ListTemplate != null) // List<List<??>>
            {
                ComplexParametersProcessor t = this;
                res = reader.ReadArray(r =>
                {
                    return t.ReadList(listTemplate.ListTemplate, runtimeIndex, r);
                });
                runtimeIndex.ResetIndex();
            }
            else
            {
                // Reached only when the list template has none of the scalar, record or list
                // templates set.
                throw new ArgumentException($"Could not determine the template type of {nameof(ListRuntimeParameter)} with name '{listTemplate.Name}'.");
            }

            return res;
        }

        private void ReadScalar(ScalarRuntimeParameter scalarRuntimeParameter, JsonReader reader)
        {
            RuntimeValue scalar = new RuntimeValueScalar()
            {
                Value = ReadScalarRaw(scalarRuntimeParameter.Type, reader)
            };
            // Dictionary.Add throws on a duplicate key. A scalar parameter that is read twice,
            // such as a repeated name in one JSON object, raises an ArgumentException.
            this.valueMapping.Add(key: scalarRuntimeParameter, value: scalar);
        }

        private static object ReadScalarRaw(RuntimeParameterType? runtimeParameterType, JsonReader reader)
        {
            // A null type falls to the discard arm and throws, the same as any type other than
            // these three.
            return runtimeParameterType switch
            {
                RuntimeParameterType.String => reader.ReadString(),
                RuntimeParameterType.Number => reader.ReadNumber(),
                RuntimeParameterType.Boolean => reader.ReadBoolean(),
                _ => throw new NotImplementedException($"ScalarRuntimeParameter Type '{runtimeParameterType}' is not implemented.")
            };
        }

        /// <summary>
        /// Returns the unparsed JSON text given to the constructor.
        /// </summary>
        public string GetRawJson() => json;
    }
}
