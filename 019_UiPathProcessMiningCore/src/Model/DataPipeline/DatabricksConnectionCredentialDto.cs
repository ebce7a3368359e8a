/*
 * Warehouse credentials record holding host, HTTP path, catalog, Pat with an optional expiry, and
 * a location root base.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record DatabricksConnectionCredentialDto(
    string Host,
    string HttpPath,
    string Catalog,
    string Pat,
    DateTime? PatExpiry,
    string LocationRootBase
) : WarehouseCredentials;
