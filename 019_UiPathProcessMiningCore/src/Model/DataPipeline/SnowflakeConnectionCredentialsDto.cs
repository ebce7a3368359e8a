/*
 * Extends the generic credentials with a PrivateKey, passing user name, password and role through
 * to the base constructor unchanged.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record SnowflakeConnectionCredentialsDto(
    string UserName,
    string Password,
    string UserRole,
    string PrivateKey
) : GenericConnectionCredentialsDto(UserName, Password, UserRole);
