/*
 * Resolves column fields through an app object resolver, mostly for a mined table and column. The
 * mined table and column give a derived field id, which is looked up first; a caller-supplied id
 * is tried only when the derived one is absent. The Try methods return null when nothing resolves,
 * while the Get methods throw a not-found exception. The process methods use a different
 * derived-id builder and call a caller-supplied fallback delegate before giving up. A field that
 * exists but is not a ColumnField throws InvalidOperationException.
 */
using System;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

namespace UiPath.ProcessMining.Core.Model.Queries;

public static class AppObjectResolverExtensions
{
    public static ColumnField TryGetInternalPmtField(this IAppObjectResolver resolver,
        FieldId? id,
        string minedTable,
        ColumnId minedColumn)
    {
        var (pmtField, _) = resolver.GetInternalPmtFieldImpl(id, minedTable, minedColumn);
        return pmtField;
    }

    public static ColumnField TryGetProcessField(this IAppObjectResolver resolver,
        FieldId? id,
        string minedTable,
        ColumnId minedColumn,
        Func<FieldId?, string, ColumnId, ColumnField> fallbackHandler)
    {
        var (pmtField, _) = resolver.GetInternalPmtFieldImpl(id, minedTable, minedColumn, true);
        // The fallback runs only when neither the derived process id nor the requested id
        // resolves, and its own result may be null.
        return pmtField ?? fallbackHandler(id, minedTable, minedColumn);
    }

    public static ColumnField GetProcessField(
        this IAppObjectResolver resolver, FieldId? id, string minedTable, ColumnId minedColumn,
        Func<FieldId?, string, ColumnId, ColumnField> fallbackHandler)
    {
        var (pmtField, actualId) = resolver.GetInternalPmtFieldImpl(id, minedTable, minedColumn, true);
        // The lookup goes resolver, then fallback delegate, then exception. When id is null, the
        // exception names the derived process id.
        return pmtField
               ?? fallbackHandler(id, minedTable, minedColumn)
               ?? throw new ProcessAppModelFieldNotFoundException(id ?? actualId);
    }

    public static ColumnField TryGetInternalPmtField(this IAppObjectResolver resolver, FieldId internalFieldId)
    {
        // Looks up the given id directly, with no derived-id step and no fallback to another id.
        var (pmtField, _) = GetInternalPmtFieldImpl(resolver, internalFieldId);
        return pmtField;
    }

    public static ColumnField GetInternalPmtField(
        this IAppObjectResolver resolver,
        FieldId? id,
        string minedTable,
        ColumnId minedColumn)
    {
        var (pmtField, actualId) = resolver.GetInternalPmtFieldImpl(id, minedTable, minedColumn);
        // Unlike TryGetInternalPmtField, a miss here throws instead of returning null.
        return pmtField ?? throw new ProcessAppModelFieldNotFoundException(id ?? actualId);
    }

    public static ColumnField GetColumnField(this IAppObjectResolver resolver, FieldId id)
    {
        return resolver.GetField(id) as ColumnField
               ?? throw new InvalidOperationException($"Field with id {id} is not a ColumnField");
    }

    public static ColumnField? GetOptionalColumnField(this IAppObjectResolver resolver, FieldId? id)
    {
        var field = GetOptionalField(resolver, id);
        // A null, blank or unknown id gives null, so only an existing non-column field throws.
        if (field is null) return null;
        return field as ColumnField
               ?? throw new InvalidOperationException($"Field with id {id} is not a ColumnField");
    }

    private static IField? GetOptionalField(IAppObjectResolver resolver, FieldId? id)
    {
        // When id is null, id?.Value is null and IsNullOrWhiteSpace short-circuits before id.Value
        // is read.
        return string.IsNullOrWhiteSpace(id?.Value) || !resolver.TryGetField(id.Value, out var fieldWithId)
            ? null
            : fieldWithId;
    }

    private static (ColumnField?, FieldId) GetInternalPmtFieldImpl(
        this IAppObjectResolver resolver,
        FieldId? id,
        string minedTable,
        ColumnId minedColumn,
        bool isProcessField = false)
    {
        // The flag only chooses how the derived id is built; the lookup order below is the same
        // for both.
        Func<string, ColumnId, FieldId> fieldIdProvider = isProcessField 
            ? JoinProcessMinerUtils.GetProcessPmtFieldId  
            : JoinProcessMinerUtils.GetInternalPmtFieldId;
        
        var internalPmtFieldId = fieldIdProvider(minedTable, minedColumn);
        // The derived id wins. If both it and the requested id exist, the requested field is never
        // consulted.
        if (resolver.TryGetField(internalPmtFieldId, out var pmtField))
            return (pmtField as ColumnField ??
                    throw new InvalidOperationException($"Field with id {internalPmtFieldId} is not a ColumnField"),
                internalPmtFieldId);

        // The second tuple item stays the derived id even when the requested field is returned, so
        // callers get it for their not-found message.
        if (id is { } fieldId && resolver.TryGetField(fieldId, out var requestedField))
            return (requestedField as ColumnField ??
                    throw new InvalidOperationException($"Field with id {id} is not a ColumnField"),
                internalPmtFieldId);

        return (null, internalPmtFieldId);
    }

    private static (ColumnField?, FieldId) GetInternalPmtFieldImpl(
        this IAppObjectResolver resolver,
        FieldId internalFieldId)
    {
        if (resolver.TryGetField(internalFieldId, out var field))
            return (field as ColumnField ??
                    throw new InvalidOperationException(
                        $"Field with id {internalFieldId} is not a ColumnField"),
                internalFieldId);

        // The input id is echoed back so both overloads return the same tuple shape.
        return (null, internalFieldId);
    }
}
