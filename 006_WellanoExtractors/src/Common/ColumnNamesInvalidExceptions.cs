using System;
using System.IO;

namespace Wellano.Extractors.Common
{
    /// <summary>
    /// The column names style is not the expected
    /// </summary>
    public class ColumnMappingNameStyleException : InvalidOperationException
    {
        /// <summary>
        /// These derive from InvalidOperationException, so handlers for that type also catch them.
        /// </summary>
        public ColumnMappingNameStyleException(string message)
            : base(message) { }
    }
    /// <summary>
    /// A column name is ambiguous
    /// </summary>
    public class ColumnMappingAmbiguousNameException : InvalidOperationException
    {
        public ColumnMappingAmbiguousNameException(string message)
            : base(message) { }
    }

    /// <summary>
    /// Indicates SAP did not retrieve any header (due that the view result request is empty, so it is
    /// not caused by sapextractor but lack of data)
    /// </summary>
    public class ColumnsMappingNoHeaderException : InvalidOperationException
    {
        /// <summary>
        /// The parameterless form uses a fixed message for a source that returned no header.
        /// </summary>
        public ColumnsMappingNoHeaderException()
            : base("No header columns were retrieved from the given source") { }
        public ColumnsMappingNoHeaderException(string message)
            : base(message) { }
    }

    /// <summary>
    /// Indicates the settings are not correct
    /// </summary>
    public class ColumnMappingInvalidSettingsException : InvalidOperationException
    {
        /// <summary>
        /// Thrown by ColumnMapping when mappings, destination columns and source columns disagree;
        /// the message names the column involved.
        /// </summary>
        public ColumnMappingInvalidSettingsException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// Indicates the file was not found in the destination
    /// </summary>

    public class ColumnMappingDestinationFileNotFound : FileNotFoundException
    {
        public ColumnMappingDestinationFileNotFound(string message)
            : base(message) { }

        /// <summary>
        /// The path ends up in the FileName property of FileNotFoundException.
        /// </summary>
        public ColumnMappingDestinationFileNotFound(string message, string filePath)
            : base(message, filePath) { }
    }
}
