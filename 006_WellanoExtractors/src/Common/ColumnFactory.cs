/*
 * Creates ResultColumn instances that all share one name converter and one prefix, so callers
 * supply only per-column details and each method forwards to the matching ResultColumn factory.
 */
using System;
using Wellano.Extractors.Conversion;

namespace Wellano.Extractors.Common
{
    public sealed class ColumnFactory(ColumnNameConverter converter, string prefix)
    {
        public ResultColumn String(string name, string? description, int maxLength, bool suppress = false)
            => ResultColumn.NewStringLengthMax(converter, name, description, prefix, maxLength, suppress);

        public ResultColumn Int(string name, string? description, bool isKeyNumber = false)
            => ResultColumn.NewInt(converter, name, description, prefix, isKeyNumber);

        public ResultColumn Date(string name, string? description)
            => ResultColumn.NewDate(converter, name, description, prefix);
    }
}
