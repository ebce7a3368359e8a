/*
 * Builds the fields that describe a process event log on a given table. For each process column it
 * reuses a field the resolver already knows, or else creates a visible column field and attaches
 * it to the table. The fields are then keyed by column and unpacked into a single
 * ProcessEventFields record. Duplicate keys make ToDictionary throw, and a missing column makes
 * the lookups throw.
 */
using System.Runtime.CompilerServices;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Utils;

namespace UiPath.ProcessMining.Core.Apps;

public static partial class ProcessEventLogDefinitionExtensions
{
    private static ProcessEventFields AddProcessFields(Table table, string tableName, IAppObjectResolver resolver) =>
        ProcessColumns.AllColumns.Select((c) =>
        {
            FieldId fieldId = c.GetFieldId(tableName);

            // Reusing a field the resolver already knows means an existing field is not created
            // again.
            if (!resolver.TryGetField(fieldId, out IField? field))
            {
                // The display name is the column's own DisplayName when it is set. Otherwise it is
                // the column name, with the known internal prefix cut off when the name starts
                // with it.
                field = new ColumnField(
                    new ColumnFieldDto(
                        c.ColumnName,
                        c.Kind,
                        fieldId,
                        c.DisplayName ?? (QueryConstants.IsKnownInternalPrefixed(c.ColumnName.Value) ? c.ColumnName.Value[QueryConstants.KnownInternalPrefix.Length..] : c.ColumnName.Value),
                        FieldVisibility.Visible
                    ),
                    false,
                    c.Type,
                    false,
                    false,
                    table
                );

                table.AddField(field);
            }

            // The cast expects any field the resolver returns to be a ColumnField; any other
            // IField type throws here.
            return (ColumnField)field;
        })
        .ToDictionary(c => c.Column, c => c)
        .Pipe(c => new ProcessEventFields(
            Activity: c[EventLogColumns.Activity],
            Order: c[EventLogColumns.Order],
            Start: c[EventLogColumns.Start],
            End: c[EventLogColumns.End],
            User: c[EventLogColumns.User],
            EventCost: c[EventLogColumns.EventCost],
            Automated: c[EventLogColumns.Automated],
            ProcessingTime: c[EventLogColumns.ProcessingTime],
            ParentEventId: c[EventLogColumns.ParentEventId],
            PtsJobId: c[EventLogColumns.PtsJobId],
            ActionCenterTaskId: c[EventLogColumns.ActionCenterTaskId],
            EventId: c[EventLogColumns.EventId]
        ));
}
