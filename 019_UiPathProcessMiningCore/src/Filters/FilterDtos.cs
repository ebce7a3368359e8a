/*
 * Converts filter DTOs into filter model objects by resolving their names through an
 * IAppObjectResolver. The numeric range DTO resolves its dimension to a field and throws a
 * bad-request error unless that field's data kind is in a fixed list. The primary-key DTO resolves
 * a table name.
 */
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Filters;

public record NullableEdge(string? From, string? To);

public record NumericRangeFilterDto : RangeFilterDto<decimal, DataTypeFloat>
{
    /// <summary>
    /// The six kinds a numeric range may target; they are also joined comma-separated into the
    /// error's expectedKind text.
    /// </summary>
    private static readonly List<DataKind> AllowedDataKinds =
        [
            DataKind.Numeric,
            DataKind.Percentage,
            DataKind.Currency,
            DataKind.Duration,
            DataKind.Id,
            DataKind.Reference,
        ];
    public override ValuesType Type => ValuesType.NumericValues;
    public override NumericRangeFilter ToModel(IAppObjectResolver resolver)
    {
        var field = resolver.GetField(Dimension);
        // The check runs on the resolved field, so the error reports that field's id and actual
        // kind.
        if (!AllowedDataKinds.Contains(field.DataKind))
        {
            throw new BadRequestException(ErrorMessageKeys.FieldHasUnexpectedKind, ("id", field.Id.Value), ("actualKind", $"{field.DataKind}"), ("expectedKind", string.Join(", ", AllowedDataKinds)));
        }
        return new(field, Range, Invert);
    }
}

public record PrimaryKeyFilterDto(string Table) : FilterDto
{
    public override FilterKind Kind => FilterKind.PrimaryKeyFilter;
    /// <summary>
    /// The second argument is always false here; only the table varies.
    /// </summary>
    public override PrimaryKeyFilter ToModel(IAppObjectResolver resolver) => new(resolver.GetTable(Table), false);
}
