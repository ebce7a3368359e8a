/*
 * Finds fields on a data-model table: the field that links rows to the case, and a field by column
 * id. Each lookup has a throwing form and a null-returning form.
 */
using System.Linq;
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Apps.DataModel;

namespace UiPath.ProcessMining.Core.Apps
{
    public static class TableExtensions
    {
        public static ColumnField GetCaseReferenceField(this Table table, IProcessDefinition process)
        {
            var caseRefField = table.GetCaseReferenceFieldOptional(process);

            if (caseRefField == null)
            {
                throw new UiPath.ProcessMining.Core.Model.Exceptions.BadRequestException(
                    ErrorMessageKeys.NoCaseTableReference,
                    new Dictionary<string, string> { { "name", table.Id } }
                );
            }

            return caseRefField;
        }

        /// <summary>
        /// The case identifier itself counts when it lives on this table. Otherwise the result is
        /// the first foreign key whose reference is that identifier, or null when there is none.
        /// </summary>
        public static ColumnField? GetCaseReferenceFieldOptional(this Table table, IProcessDefinition process) =>
            process.CaseIdentifier.Table == table
                ? process.CaseIdentifier
                : table.ForeignKeys.Find(key => key.Reference == process.CaseIdentifier);

        public static ColumnField GetFieldByColumn(this Table table, ColumnId columnId)
            => table.GetOptionalFieldByColumn(columnId) ?? throw new ProcessAppModelFieldNotFoundException(columnId);

        /// <summary>
        /// A null column id returns null without scanning; otherwise the first column field on that
        /// column wins.
        /// </summary>
        public static ColumnField? GetOptionalFieldByColumn(this Table table, ColumnId? columnId)
            => columnId.HasValue ? table.ColumnFields.Values.FirstOrDefault(f => f.Column == columnId) : null;
    }
}
