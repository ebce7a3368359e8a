/*
 * Immutable metadata about an InfoObject: its field, text-table and hierarchy-table names, which
 * text lengths exist, its compound pairs and its time-dependence flags. The internal constructor
 * sets every get-only property once.
 */
namespace Wellano.Extractors.Common
{
    public record InfoObjectDetails
    {
        public string InfoObjectName { get; }
        public string FieldName { get; }
        public bool IsLanguageDependent { get; }
        public bool HasTextTable { get; }
        public string TextTableName { get; }
        public bool HasShortText { get; }
        public bool HasMediumText { get; }
        public bool HasLongText { get; }
        public IReadOnlyList<(string, string)> Compounds { get; }
        public bool HasTimeDependentTexts { get; }
        public uint IntervalKeyLength { get; }
        public bool IsTimeDependent { get; }
        public bool HasTimeDependentStructure { get; }
        public bool UsesTemporalJoin { get; }
        public bool HasExtraLongTexts { get; }
        public string HierarchyTableName { get; }

        /// <summary>
        /// The parameter order differs from the property order: intervalKeyLength comes before
        /// compounds, and isTimeDependent before hasTimeDependentTexts. hierarchyTable fills
        /// HierarchyTableName. Callers passing positional arguments must follow this list.
        /// </summary>
        internal InfoObjectDetails(string infoObjectName, string fieldName,
            bool isLanguageDependent,
            bool hasTextTable,
            string textTableName,
            bool hasShortText,
            bool hasMediumText,
            bool hasLongText,
            uint intervalKeyLength,
            IEnumerable<(string, string)> compounds,
            bool isTimeDependent,
            bool hasTimeDependentTexts,
            bool hasTimeDependentStructure,
            bool usesTemporalJoin,
            bool hasExtraLongTexts,
            string hierarchyTable)
        {
            this.InfoObjectName = infoObjectName;
            this.FieldName = fieldName;
            this.IsLanguageDependent = isLanguageDependent;
            this.HasTextTable = hasTextTable;
            this.TextTableName = textTableName;
            this.HasShortText = hasShortText;
            this.HasMediumText = hasMediumText;
            this.HasLongText = hasLongText;
            this.IntervalKeyLength = intervalKeyLength;
            // The pairs are copied into a new list, so later changes to the source do not show
            // here. Record equality compares this list by reference, so two instances with equal
            // pairs in different lists are not equal.
            this.Compounds = new List<(string, string)>(compounds);
            this.IsTimeDependent = isTimeDependent;
            this.HasTimeDependentTexts = hasTimeDependentTexts;
            this.HasTimeDependentStructure = hasTimeDependentStructure;
            this.UsesTemporalJoin = usesTemporalJoin;
            this.HasExtraLongTexts = hasExtraLongTexts;
            this.HierarchyTableName = hierarchyTable;
        }
    }
}
