using System;
using Wellano.Common;

namespace Wellano.Extractors.Table
{
    /// <summary>
    /// Class to map the fields of a view table to the fields of the referenced table
    /// </summary>
    internal class ViewFieldMapping
    {
        public TableField ViewField { get; }
        public string ReferencedTableName { get; }
        public string ReferencedFieldName { get; }

        /// <summary>
        /// Constructor of <see cref="ViewFieldMapping"/> class.
        /// </summary>
        /// <param name="viewField">View field</param>
        /// <param name="referencedTableName">Name of referenced table</param>
        /// <param name="referencedFieldNameName">Name of referenced field</param>
        /// <exception cref="ArgumentNullOrEmptyException">Will be thrown if either
        /// <paramref name="referencedTableName"/> or <paramref name="referencedFieldNameName"/>
        /// are null or empty
        /// </exception>
        /// <exception cref="ArgumentNullException">Will be thrown if <paramref name="viewField"/> is null
        /// </exception>
        public ViewFieldMapping(TableField viewField, string referencedTableName,
            string referencedFieldNameName)
        {
            // Both names are checked before the view field, so a bad name is reported first when
            // several arguments are invalid.
            if (string.IsNullOrEmpty(referencedTableName))
            {
                throw new ArgumentNullOrEmptyException(nameof(referencedTableName));
            }

            if (string.IsNullOrEmpty(referencedFieldNameName))
            {
                throw new ArgumentNullOrEmptyException(nameof(referencedFieldNameName));
            }

            ViewField = viewField ?? throw new ArgumentNullException(nameof(viewField));
            ReferencedTableName = referencedTableName;
            ReferencedFieldName = referencedFieldNameName;
        }
    }
}
