/*
 * Adds no members to the generic credentials, but record equality checks the runtime type, so it
 * never equals a plain generic instance.
 */
namespace UiPath.ProcessMining.Core.Model.DataPipeline;

public record SqlConnectionCredentialsDto(
    string UserName,
    string Password,
    string UserRole
) : GenericConnectionCredentialsDto(UserName, Password, UserRole);
