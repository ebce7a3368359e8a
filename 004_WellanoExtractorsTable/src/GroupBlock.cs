using Wellano.Extractors.Common;

namespace Wellano.Extractors.Table
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;

    using Wellano.Json;
    using Wellano.Logging;

    /// <summary>
    /// Represents a where condition block containing a group of where condition blocks.
    /// </summary>
    public sealed class GroupBlock: IWhereBlock, IDeepCopyable, IParameterizableBlock, IJsonSerializable
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupBlock"/> class.
        /// </summary>
        public GroupBlock()
        {
            // The group starts with an empty sequence that ReadJson or callers fill later.
            Value = new WhereBlockSequence();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupBlock"/> class.
        /// </summary>
        /// <param name="sequence">The sequence of <see cref="IWhereBlock"/>.</param>
        public GroupBlock(WhereBlockSequence sequence)
        {
            Value = sequence ?? throw new ArgumentNullException(nameof (sequence));
        }

        #endregion Constructor

        #region Static content

        /// <summary>
        /// A group may be followed by a boolean operator or free SQL, never directly by a column.
        /// </summary>
        private static readonly IEnumerable<BlockType> validTransitions = new[]
        {
            BlockType.BoolOperator,
            BlockType.FreeSql,
        };

        #endregion Static content

        #region Public methods

        /// <summary>
        /// Applies a parameter value to a "scalar parameterized" block.
        /// </summary>
        /// <param name="valueProvider">The provider of the value.</param>
        /// <param name="logger">The logger.</param>
        public void ApplyParameterValue(Func<RuntimeParameter, object> valueProvider, ILog logger)
        {
            // Parameter values reach every nested block through the inner sequence.
            Value.ApplyScalarParameterValues(valueProvider, logger);
        }

        /// <summary>
        /// Gets the string value.
        /// </summary>
        /// <returns>The string value.</returns>
        public string GetStringValue() => "( " + Value.ToWhereClause() + " )";

        /// <summary>
        /// Reads the serialized JSON object from the passed <see cref="JsonReader"/> stream and sets the internal state of this instance.
        /// </summary>
        /// <param name="reader">An initialized <see cref="JsonReader"/> instance that provides the JSON object to deserialize. It is expected that the reader is not at the start of the expected JSON object but one token before.</param>
        /// <returns>True if the method has deserialized the requested type successfully; otherwise false.</returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="reader"/> is null.</exception>
        /// <exception cref="T:Wellano.Json.JsonException">The <paramref name="reader"/> returns invalid JSON or an error occurs during the process. See the exception message and inspect the inner exception for more information.</exception>
        public bool ReadJson(JsonReader reader)
        {
            if (reader == null) { throw new ArgumentNullException(nameof(reader)); }

            bool hasRead;

            // Uses do-while because the predicate is called with a next token and a return of true ends the loop
            // leading to a missing JsonReader.ReadArrayEnd call, so, manually the call is enforced if not a group block.
            do
            {
                // reader.ReadArray will call reader.ReadArrayStart() first thus in total 3 calls per block.
                hasRead = reader.ReadArray(r =>
                {
                    // Each element is an array holding one serialized block, and a nested group
                    // reads its own elements through this same method.
                    if (WhereBlockSerializer.Deserialize(r, out IWhereBlock whereBlock))
                    {
                        Value.Add(whereBlock);

                        if (!(whereBlock is GroupBlock)) { r.ReadArrayEnd(); }
                    }
                    else
                    {
                        // Any element that cannot be read aborts the whole read. Blocks added
                        // before the failure stay in Value.
                        throw new JsonException("Can't read where block from json.");
                    }

                    // end predicate loop
                    return false;
                });
            } while (hasRead);

            // The method always returns true, because failures are reported only through
            // exceptions.
            return true;
        }

        /// <summary>
        /// Writes the object to JSON using the passed <see cref="JsonWriter"/> stream.
        /// </summary>
        /// <param name="writer">An initialized <see cref="JsonWriter"/> instance that acts as destination for the serialized JSON object.</param>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="writer"/> is null.</exception>
        /// <exception cref="T:Wellano.Json.JsonException">The <paramref name="writer"/> is corrupted or an error occurs during the process. See the exception message and inspect the inner exception for more information.</exception>
        public void WriteJson(JsonWriter writer)
        {
            if (writer == null) { throw new ArgumentNullException(nameof(writer)); }

            // A separator is written before every element except the first; three blocks get two
            // separators.
            for (int i = 0; i < Value.Count; ++i)
            {
                if (i != 0) { writer.WriteNewMemberOrElement(); }
                WhereBlockSerializer.Serialize(Value[i], writer);
            }
        }

        /// <summary>
        /// Replaces parameter references by creating a copy of a parameter with a new value.
        /// </summary>
        /// <param name="runtimeParameters">The set of <see cref="RuntimeParameter"/>.</param>
        public void ReplaceSelectionParameterReferences(ComplexRuntimeParameterSet runtimeParameters)
        {
            // Replacement goes through the inner sequence so that nested groups are reached as
            // well.
            Value.ReplaceSelectionParameterReferences(runtimeParameters);
        }

        /// <summary>
        /// Creates a deep copy of the block.
        /// </summary>
        /// <returns>The copy.</returns>
        public object ObjectCopyDeep()
        {
            // The whole inner sequence is deep-copied, so changes to the copy's blocks do not
            // reach the original.
            return new GroupBlock(Value.CopyDeep());
        }

        #endregion Public methods

        #region Features

        public IEnumerable<BlockType> ValidTransitions => validTransitions;
        public BlockType Type => BlockType.Group;

        public WhereBlockSequence Value { get; }

        #endregion Features
    }
}
