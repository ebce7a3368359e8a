using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Services.Query.Construction;
using UiPath.ProcessMining.Core.Services.Query.Execution;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// A percentile query request.
/// </summary>
/// <param name="Field">The field for which the percentiles should be computed.</param>
/// <param name="Values">The percentile values to calculate (e.g., [50, 95, 99])</param>
/// <param name="Filters">The filter specification for the query.</param>
public record QueryPercentileRequest(
    IField Field,
    IList<double> Values,
    FilterSpec Filters)
    : FilteredRequest(Filters)
{
    /// <summary>
    /// Creates a <see cref="QueryPercentileRequest"/> from a DTO and an <see cref="AppModel"/>.
    /// </summary>
    /// <param name="dto">The DTO containing the request parameters.</param>
    /// <param name="appModel">The application model containing field definitions.</param>
    /// <returns>A fully hydrated <see cref="QueryPercentileRequest"/>.</returns>
    public static QueryPercentileRequest FromDto(QueryPercentileRequestDto dto, AppModel appModel) =>
        new
        (
            Field: appModel.GetFieldChecked(dto.Field),
            Values: dto.Values,
            Filters: FilterSpec.FromDto(dto.Filters, appModel)
        );

    /// <inheritdoc />
    public override HashSet<Table> GetOutputTables(CreateMinimalSpanningTree mst = CreateMinimalSpanningTree.Yes)
        => [Field.Table];

    /// <inheritdoc />
    protected override IEnumerable<IField> GetAllFields() =>
        base.GetAllFields().Union([Field])
            .ToHashSet();

    /// <inheritdoc/>
    protected override bool PrintMembers(System.Text.StringBuilder builder)
    {
        // base.PrintMembers returns true only when it wrote members, so the separator is added
        // only then and the text never starts with ", ".
        if (base.PrintMembers(builder))
        {
            builder.Append(", ");
        }

        builder.Append($"{nameof(Field)} = {Field}");
        builder.Append($", {nameof(Values)} = {Values}");
        // Returning true tells the record's ToString that members were written after the type
        // name.
        return true;
    }
}
