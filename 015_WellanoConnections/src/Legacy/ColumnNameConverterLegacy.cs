/*
 * Renames legacy column metadata according to a ColumnNameStyle. An original technical name,
 * optionally joined with the column's description by a concatenator character, goes through a
 * NameConverter, and the result replaces the column's Name. The list method pairs columns by index
 * and hands each pair to the single-column method, which builds the combined string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Wellano.Extractors.Common;
using Wellano.Extractors.Conversion;

namespace Wellano.Connections.Legacy
{
    public class ColumnNameConverterLegacy
    {
        public ColumnNameConverterLegacy(NameConverter nameConverter, char nameElementConcatenator)
        {
            this.nameConverter = nameConverter ?? throw new ArgumentNullException(nameof(nameConverter));
            this.nameElementConcatenator = nameElementConcatenator;
        }

        /// <summary>
        /// Pairs the lists by index: column i gets a name built from originalColumnMetadata[i].Name
        /// and its own description. Different counts throw before any column changes. Passing the
        /// same list twice also works, since each name is read before it is overwritten.
        /// </summary>
        public void ConvertColumnNames(IList<ColumnMetadata> columnMetadata, ColumnNameStyle columnNameKind, IList<ColumnMetadata> originalColumnMetadata)
        {
            if (columnMetadata is null)
                throw new ArgumentNullException(nameof(columnMetadata));

            if (originalColumnMetadata is null)
                throw new ArgumentNullException(nameof(originalColumnMetadata));

            if (columnMetadata.Count != originalColumnMetadata.Count)
                throw new ArgumentException("Column kind of columnMetadata and originalColumnMetadata does not match.");

            for (int i = 0, n = columnMetadata.Count; i < n; i++)
            {
                this.ConvertColumnName(columnMetadata[i], columnNameKind,
                    originalColumnMetadata[i].Name);
            }
        }

        /// <summary>
        /// A null original name throws. An empty description still takes part in the combined
        /// styles, giving for example ID_.
        /// </summary>
        public void ConvertColumnName(ColumnMetadata columnMetadata, ColumnNameStyle columnNameKind, string originalColumnName)
        {
            if (columnMetadata is null)
                throw new ArgumentNullException(nameof(columnMetadata));

            if (originalColumnName is null)
                throw new ArgumentNullException(nameof(originalColumnName));

            var proposedColumnName
                = this.ConvertName(originalColumnName, columnMetadata.Description ?? string.Empty, columnNameKind);

            columnMetadata.Name = proposedColumnName;
        }

        /// <summary>
        /// With concatenator '_', name ID and description Label: Code converts ID, CodeAndText
        /// converts ID_Label, and TextAndCode converts Label_ID. Any other style behaves like Code.
        /// </summary>
        private string ConvertName(string name, string description, ColumnNameStyle columnNameKind)
        {
            switch (columnNameKind)
            {
                case ColumnNameStyle.Code:
                    return this.nameConverter.Convert(name);

                case ColumnNameStyle.CodeAndText:
                    return this.nameConverter.Convert(name + this.nameElementConcatenator + description);

                case ColumnNameStyle.TextAndCode:
                    return this.nameConverter.Convert(description + this.nameElementConcatenator + name);

                default:
                    return this.nameConverter.Convert(name);
            }
        }

        private readonly char nameElementConcatenator;
        private readonly NameConverter nameConverter;
    }
}
