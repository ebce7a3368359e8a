/*
 * Combines seven exchange factories into one. The constructor builds a fixed array with one
 * factory per mapping area: connections, the rpc, web and usage servers, users, extractions and
 * product. NewServer asks each factory, in array order, for its server exchanges and joins the
 * results into one sequence. The array is set only here, so every call walks the same seven
 * factories.
 */
using System.Collections.Generic;
using System.Linq;
using Wellano.Common.VersionHistory;
using Wellano.Connections;
using Wellano.Logging;
using Wellano.Persistence.AccessControl;
using Wellano.Persistence.Core;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.Secrets;
using Wellano.Persistence.Stores;
using Wellano.Rpc;
using Wellano.Rpc.Exchanges;

namespace Wellano.Distillery.Common;

public sealed class XuExchanges : IExchangeFactory
{
  public XuExchanges(
    ILog logger,
    IRsaCryptoStore rsaCryptoStore,
    IConnectionsMetadata connectionsMetadata,
    XuPathMappings xuPathMappings,
    VersionNumber ourVersion,
    INamedStore<ValidPath, Persistence.UserCredentials> credentialStore)
  {
    this.factories = new IExchangeFactory[7]
    {
      new ConnectionExchanges(logger, connectionsMetadata, xuPathMappings.Connections, rsaCryptoStore, true),
      new ServerExchanges(logger, xuPathMappings.Rpc),
      new ServerExchanges(logger, xuPathMappings.Web),
      new ServerExchanges(logger, xuPathMappings.Usage),
      new UserExchanges(logger, xuPathMappings.Users, credentialStore),
      new XuExtractionExchanges(logger, xuPathMappings.Extractions),
      new ProductExchanges(xuPathMappings.Product, ourVersion, "Xtract Universal Service")
    };
  }

  public IEnumerable<IServerExchange> NewServer(AccessControl? accessControl)
  {
    // SelectMany is deferred, so each factory's NewServer runs only when the result is enumerated,
    // and again on every enumeration.
    return this.factories.SelectMany((IExchangeFactory factory) => factory.NewServer(accessControl));
  }

  private readonly IExchangeFactory[] factories;
}
