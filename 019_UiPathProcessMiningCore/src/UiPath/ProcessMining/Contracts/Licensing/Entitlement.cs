namespace UiPath.ProcessMining.Contracts.Licensing;

/// <summary>
/// A licence entitlement of an organization, as the licensing service reports it.
/// </summary>
public record Entitlement(string Name);
