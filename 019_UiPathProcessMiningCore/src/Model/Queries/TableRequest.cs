namespace UiPath.ProcessMining.Core.Model.Queries;

/// <summary>
/// One table asked for in a filtered temporary table request.
/// </summary>
public record TableRequest(string Table);
