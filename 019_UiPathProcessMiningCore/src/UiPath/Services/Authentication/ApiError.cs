namespace UiPath.Services.Authentication;

/// <summary>
/// The error body a UiPath service returns with a failed request.
/// </summary>
public class ApiError
{
    public string? Message { get; set; }
}
