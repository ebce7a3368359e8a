/*
 * Keeps the general server settings as one JSON file at servers/rpc/general.json under the given
 * config directory. Typed Put and Get pass through to the base single-file store.
 */
using System;
using System.Buffers;
using Wellano.Json;
using Wellano.Licensing;
using Wellano.Logging;
using Wellano.Persistence.Legacy;
using Xtract.Common;

namespace Xtract.Server.Persistence;

public sealed class ConfigGeneralStore : SingleJsonStore
{
  protected override string LogSource => nameof (ConfigGeneralStore);

  public ConfigGeneralStore(string configDirectory, LoggerBase logger)
    : base(configDirectory, logger, Path.Combine("servers", "rpc", "general.json"))
  {
  }

  public void Put(ConfigGeneralSettings instance) => this.Put<ConfigGeneralSettings>(instance);

  public ConfigGeneralSettings Get() => this.Get<ConfigGeneralSettings>((Func<ConfigGeneralSettings>) null);
}
