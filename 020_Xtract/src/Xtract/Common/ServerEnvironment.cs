/*
 * Bundles the stores and services a web server needs into one read-only value that meets several
 * provider interfaces. Each accessor returns one of the five injected fields or casts it. Users
 * and Credentials hand out the same UserPersistence object under two interfaces. Permissions and
 * General forward to the server stores on each read.
 */
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Monitoring;
using Wellano.Persistence.Stores;
using Wellano.Runtime.Core;
using Wellano.UsageData;
using Wellano.Web;
using Wellano.Web.Server;

namespace Xtract.Common;

public readonly struct ServerEnvironment : 
  IServerEnvironment<XtractWebServerSettings>,
  IUserProvider,
  IServerProvider<XtractWebServerSettings>,
  ILogProvider,
  IStatisticsProvider
{
  private readonly IServerStores<XtractWebServerSettings> server;
  private readonly UserPersistence users;
  private readonly IStatisticsStore statistics;
  private readonly UsageDataSettings usageSettings;
  private readonly ILog log;

  public ServerEnvironment(
    IServerStores<XtractWebServerSettings> server,
    IStatisticsStore statistics,
    UserPersistence users,
    UsageDataSettings usageSettings,
    ILog log)
  {
    this.usageSettings = usageSettings;
    this.log = log;
    this.users = users;
    this.statistics = statistics;
    this.server = server;
  }

  public IUserStores Users() => (IUserStores) this.users;

  public IServerStores<XtractWebServerSettings> Server() => this.server;

  public ILog Log() => this.log;

  public IStatisticsStore Statistics() => this.statistics;

  /// <summary>
  /// Calls Permission() on the server stores on every read rather than keeping a copy.
  /// </summary>
  public IStore<Permission> Permissions => this.server.Permission();

  public IStore<XtractWebServerSettings> General => this.server.General();

  public ICustomAuthentication Credentials => (ICustomAuthentication) this.users;

  public UsageDataSettings UsageData() => this.usageSettings;
}
