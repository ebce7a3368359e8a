using System.Numerics;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// Specification of a binning parameter for histograms.
/// </summary>
/// <param name="Field">The field for which a histogram shall be calculated</param>
/// <param name="SplitPoints">The split points must be sorted in ascending order.</param>
/// <param name="ExtraBins">Extra bins can be added to the left and right respectively</param>
public record BinningSpec(IField Field, IReadOnlyCollection<(IComparable bin, INodeDataType dataType)> SplitPoints,
    ExtraBins ExtraBins)
{
    /// <summary>
    /// Converts each split point to the CLR type of the field's kind, keeping input order and
    /// duplicates. Throws BadRequestException for an unsupported kind, more than 1000 split points,
    /// or a value that cannot be converted.
    /// </summary>
    public static BinningSpec FromDto(BinningSpecDto dto, GetFieldFunc lookup)
    {
        // A missing ExtraBins becomes the enum's zero value.
        var bins = dto.ExtraBins.GetValueOrDefault();
        var field = lookup(dto.Field);

        // Currency, numeric and percentage become decimal, duration long, boolean int and
        // timestamp DateTime. Any other kind is rejected, with the field's type name minus "Field"
        // in the error.
        var (type, dataType) = field.DataKind switch
        {
            DataKind.Currency => (typeof(decimal), (INodeDataType)new DataTypeFloat()),
            DataKind.Numeric => (typeof(decimal), (INodeDataType)new DataTypeFloat()),
            DataKind.Percentage => (typeof(decimal), (INodeDataType)new DataTypeFloat()),
            DataKind.Duration => (typeof(long), (INodeDataType)new DataTypeNumeric()),
            DataKind.Boolean => (typeof(int), (INodeDataType)new DataTypeBoolean()),
            DataKind.Timestamp => (typeof(DateTime), (INodeDataType)new DataTypeTimestamp()),
            _ => throw new BadRequestException(ErrorMessageKeys.BinningFieldKindPairNotSupported,
                new Dictionary<string, string>
                {
                    ["id"] = field.Id.Value,
                    ["kind"] = field.GetType().Name.Replace("Field", string.Empty, StringComparison.Ordinal)
                })
        };

        // Checked before any conversion work. Exactly 1000 split points are still accepted.
        if (dto.SplitPoints.Count > 1000)
        {
            throw new BadRequestException(ErrorMessageKeys.TooManySplitPoints,
                new Dictionary<string, string> { ["value"] = 1000.ToString() });
        }

        var sortedDistinct = new List<(IComparable bin, INodeDataType dataType)>(dto.SplitPoints.Count);
        foreach (var bin in dto.SplitPoints)
        {
            try
            {
                // Invariant culture makes "1.5" parse the same whatever the server locale is.
                var converted = (IComparable)Convert.ChangeType(bin, type, System.Globalization.CultureInfo.InvariantCulture)!;
                sortedDistinct.Add((converted, dataType));
            }
            catch (Exception e) when (e is InvalidCastException or FormatException or ArgumentNullException)
            {
                throw new BadRequestException(
                    ErrorMessageKeys.BadBinValue,
                    new Dictionary<string, string> { ["bin"] = Convert.ToString(bin, System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty, ["message"] = e.Message });
            }
        }

        return new BinningSpec(field, sortedDistinct, bins);
    }

    /// <summary>
    /// The number of bins is defined by number of split points and extra bins.
    /// E.g.
    ///     SplitPoints = { 0, 1, 2 }
    ///     Bins = ExtraBins.Left | ExtraBins.Right
    ///     NumberOfBins = 3 + 1 + 1
    /// Note: If SplitPoints = {} and Bins = ExtraBins.None, then there is still 1 bin containing everything
    /// </summary>
    public int NumberOfBins => SplitPoints.Count + BitOperations.PopCount((uint)ExtraBins) + 1;
}
