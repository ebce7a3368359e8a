using Microsoft.Extensions.Configuration;

namespace UiPath.Services.Authentication;

/// <summary>
/// Reads the S2S section of the settings (ClientId, ClientSecret).
/// </summary>
public class UiPathRequestContext(IConfiguration configuration) : IUiPathRequestContext
{
    public string? ClientId => configuration["S2S:ClientId"];

    public string? ClientSecret => configuration["S2S:ClientSecret"];
}
