/*
 * Validates a date-time range filter request and turns it into a DateTimeRangeFilter. Each bound
 * that is present must be UTC, and the dimension must resolve to a timestamp field. Otherwise a
 * BadRequestException carries the offending values.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Filters.Util;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Filters;

public record DateTimeRangeFilterDto : RangeFilterDto<DateTime, Services.Query.Ast.DataTypeTimestamp>
{
    public override ValuesType Type => ValuesType.DateTimeValues;

    public override DateTimeRangeFilter ToModel(IAppObjectResolver resolver)
    {
        // A null bound is treated as open and skipped. A Local or Unspecified bound is rejected,
        // so a value with no fixed offset never reaches the filter.
        if (Range.Start is { } start && start.Kind is not DateTimeKind.Utc)
            throw new BadRequestException(
                ErrorMessageKeys.DateTimeFilterRangeStartNotUtc,
                ("value", $"{start}"),
                ("kind", $"{start.Kind}")
            );

        if (Range.End is { } end && end.Kind is not DateTimeKind.Utc)
            throw new BadRequestException(
                ErrorMessageKeys.DateTimeFilterRangeEndNotUtc,
                ("value", $"{end}"),
                ("kind", $"{end.Kind}")
            );

        // The bounds are checked before the field is resolved, so a non-UTC bound is reported even
        // when the field is also wrong.
        var dimension = resolver.GetField(Dimension);

        if (dimension.DataKind is not DataKind.Timestamp)
            throw new BadRequestException(
                ErrorMessageKeys.FieldHasUnexpectedKind,
                ("id", dimension.Id.Value),
                ("actualKind", $"{dimension.DataKind}"),
                ("expectedKind", $"{DataKind.Timestamp}")
            );

        // The validated Range and Invert pass through unchanged.
        return new DateTimeRangeFilter(dimension, Range, Invert);
    }
}
