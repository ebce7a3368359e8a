/*
 * Describes the common shape of a table field and builds concrete fields from their DTO forms.
 * FromDto picks the field class from the DTO's runtime type and passes on the table, flags and
 * resolver, and each field later turns itself into a query expression through ToAst. The static
 * names are made through QueryConstants.ReservedName.
 */
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Apps;

public interface IField : IEquatable<IField>
{
    public static readonly string IdPrefix = QueryConstants.ReservedName("Field:");
    public static readonly string IsSubTotal = QueryConstants.ReservedName(nameof(IsSubTotal));
    public static readonly string StackField = QueryConstants.ReservedName(nameof(StackField));
    public static readonly string IsRestStack = QueryConstants.ReservedName(nameof(IsRestStack));
    public static readonly string StackRowNum = QueryConstants.ReservedName(nameof(StackRowNum));

    string DebugName { get; }

    /// <summary>
    /// A table with no primary key gives false; otherwise the key's Equals against this field
    /// decides.
    /// </summary>
    bool IsPrimaryKey => ((ColumnField?)this.Table.PrimaryKey)?.Equals(this) ?? false;

    Table Table { get; }

    FieldId Id { get; }

    string Display { get; }

    DataKind DataKind { get; }

    bool Exists { get; }

    bool IsRestricted { get; }

    bool IsUserConfiguredPrimaryKey { get; }

    ColumnDataType DatabaseType { get; }

    IExpression ToAst(IAstExpressionResolver resolver);

    /// <summary>
    /// Switch arms are tried in order, so a derived DTO type must come before its base. Calculated
    /// fields ignore dataType and the user-configured flag, and any unlisted DTO type throws
    /// NotImplementedException.
    /// </summary>
    public static IField FromDto(FieldDto dto, Table table, bool exists, bool isRestricted, bool isUserConfiguredPrimaryKey, ColumnDataType dataType, IAppObjectResolver resolver)
        => dto switch
        {
            ReferenceFieldDto referenceFieldDto => new ReferenceField(referenceFieldDto, exists, dataType, isRestricted, table, resolver),
            IdFieldDto idFieldDto => new IdField(idFieldDto, exists, dataType, isRestricted, isUserConfiguredPrimaryKey, table),
            ColumnFieldDto columnFieldDto => new ColumnField(columnFieldDto, exists, dataType, isRestricted, isUserConfiguredPrimaryKey, table),
            CalculatedFieldDto calculatedFieldDto => new CalculatedField(resolver, calculatedFieldDto, exists, isRestricted, table),
            _ => throw new NotImplementedException($"DTO type {dto.GetType().FullName} not handled")
        };
}

public static class FieldExtentions
{
    /// <summary>
    /// Whether a field is internal depends only on its id.
    /// </summary>
    public static bool IsInternal(this IField field)
        => field.Id.IsInternal;
}
