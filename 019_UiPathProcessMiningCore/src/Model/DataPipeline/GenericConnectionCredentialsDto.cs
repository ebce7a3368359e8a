/*
 * Warehouse credentials record of user name, password and role, used as the base of the Snowflake
 * and SQL credential records.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record GenericConnectionCredentialsDto(
    string UserName,
    string Password,
    string UserRole
) : WarehouseCredentials;
