using Wellano.Rpc;

namespace Xtract.Common;

/// <summary>
/// The RPC server's general settings (servers/rpc/general.json).
/// </summary>
public sealed class ConfigGeneralSettings : ConfigGeneralSettingsBase
{
  /// <summary>
  /// The RPC port defaults to the one below the web server's default port 8065.
  /// </summary>
  public ConfigGeneralSettings()
    : base(8064)
  {
  }
}
