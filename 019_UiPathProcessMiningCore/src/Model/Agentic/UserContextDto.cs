/*
 * Positional record that bundles a user token with tenant and organization names, and compares
 * equal by all three values.
 */
namespace UiPath.ProcessMining.Core.Model.Agentic;

public record UserContextDto(string UserToken, string TenantName, string OrganizationName) { }
