namespace OnpremDataExtractor;

/// <summary>
/// Outcome of extracting one table: success with an optional row count, or failure with its
/// message.
/// </summary>
public record TableExtractionResult(bool IsSuccess, string? ErrorMessage, int? RowCount)
{
    public static TableExtractionResult Success(int? rowCount = null) => new(true, null, rowCount);

    public static TableExtractionResult Failure(string errorMessage) => new(false, errorMessage, null);
}
