/*
 * Holds one extraction's identity and settings as an immutable record. The constructor derives the
 * API path, the item name and a formatted timestamp string from its inputs, and stores the
 * remaining values as given. SapObjectName reads through to the definition on each access.
 */
using Wellano.Common;
using Wellano.Extractors.Common;
using Wellano.Persistence.Core;
using Wellano.SyntacticSugar;

using System;

namespace Wellano.Persistence.Infos
{
    public record ExtractionInfo
    {
        private readonly string _fullyQualifiedExtractionName;
        private readonly string _extractionName;
        private readonly string _timestamp;
        private readonly DateTime _extractionTimestamp;
        private readonly ExtractionType _type;
        private readonly string _context;
        private readonly NamedList<FieldInfo> _fields;
        private readonly IExtractionDefinition _extractionDefinition;

        public string FullyQualifiedExtractionName => _fullyQualifiedExtractionName;

        public string ExtractionName => _extractionName;

        public string Timestamp => _timestamp;

        public DateTime ExtractionTimestamp => _extractionTimestamp;

        public ExtractionType Type => _type;

        public string Context => _context;

        public NamedList<FieldInfo> Fields => _fields;

        /// <summary>
        /// Reads the definition's TechnicalName on every access, so it fails when the record was
        /// built with a null definition.
        /// </summary>
        public string SapObjectName => ExtractionDefinition.TechnicalName;

        public IExtractionDefinition ExtractionDefinition => _extractionDefinition;

        public ExtractionInfo(ValidPath extractionName, DateTime extractionTimestamp, ExtractionType type, string? context, NamedList<FieldInfo> fields, IExtractionDefinition extractionDefinition)
        {
            _fullyQualifiedExtractionName = extractionName.AsApiPath();
            _extractionName = extractionName.ItemName;
            _extractionTimestamp = extractionTimestamp;
            // The pattern is fixed-width and zero-padded, on the 24-hour clock, with milliseconds.
            // It contains no colons, and because the year comes first the strings sort in time
            // order.
            _timestamp = extractionTimestamp.ToString("yyyy-MM-dd_HH-mm-ss.fff");
            _type = type;
            // Context may be null; it is stored unchanged, and the Context property then returns
            // null.
            _context = context;
            _fields = fields;
            _extractionDefinition = extractionDefinition;
        }
    }
}
