/*
 * Works out where the service keeps its files, all relative to the directory of the running
 * application, with config, logs and usageStatistics folders below it. One shared instance,
 * Current, is built the first time the type is used. Its private constructor gives each mapping
 * object its name and the config, base or logs directory it needs. A directory changed here
 * therefore moves every store that reads through these mappings.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Wellano.Extractors.Common;
using Wellano.Licensing;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.PathMappings.Collections;

namespace Wellano.Distillery.Common;

public partial class XuPathMappings
{
  /// <summary>
  /// AppContext.BaseDirectory ends with a separator, which GetDirectoryName strips: for C:\App\ it
  /// returns C:\App.
  /// </summary>
  public static string BaseDirectory { get; } = Path.GetDirectoryName(AppContext.BaseDirectory)!;

  public static string ConfigDirectory { get; } = Path.Combine(XuPathMappings.BaseDirectory, "config");

  public static string UsageDataDirectory { get; } = Path.Combine(XuPathMappings.BaseDirectory, "usageStatistics");

  public const string LOGS_STARTEDAT_FILENAME = "_started_at.txt";

  /// <summary>
  /// Static initializers run in textual order, so BaseDirectory and ConfigDirectory are already set
  /// when this constructor runs. Moving Current above them would hand null to Path.Combine.
  /// </summary>
  public static XuPathMappings Current { get; } = new XuPathMappings();

  public ServerPathMappings Rpc { get; }

  public ServerPathMappings Web { get; }

  public ServerPathMappings Usage { get; }

  public ConnectionPathMappings Connections { get; }

  public ProductPathMappings Product { get; }

  public UserPathMappings Users { get; }

  public FilePathMapping<ValidPath> Destinations { get; }

  public ResultCachePathMappings Cache { get; }

  private XuPathMappings()
  {
    string path = XuPathMappings.BaseDirectory;
    string path2 = Path.Combine(path, "logs");
    this.Rpc = new ServerPathMappings("rpc", XuPathMappings.ConfigDirectory, path2);
    this.Usage = new ServerPathMappings("usage", XuPathMappings.ConfigDirectory, path2);
    this.Web = new ServerPathMappings("web", XuPathMappings.ConfigDirectory, path2);
    this.Cache = new ResultCachePathMappings(path);
    this.Product = new ProductPathMappings(LicenseProduct.XU.ToString(), path, XuPathMappings.ConfigDirectory);
    this.Connections = new ConnectionPathMappings(XuPathMappings.ConfigDirectory);
    this.Extractions = new XuExtractionPathMappings(path, XuPathMappings.ConfigDirectory, path2);
    this.Users = new UserPathMappings(XuPathMappings.ConfigDirectory);
    this.Destinations = new FilePathMapping<ValidPath>(Path.Combine(XuPathMappings.ConfigDirectory, "connections"), ".json", "*.json");
  }
}
