namespace UiPath.Services.Authentication;

/// <summary>
/// The caller's identity towards UiPath services: the S2S application's client id and secret that
/// service tokens are requested with.
/// </summary>
public interface IUiPathRequestContext
{
    string? ClientId { get; }

    string? ClientSecret { get; }
}
