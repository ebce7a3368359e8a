namespace UiPath.ProcessMining.Core.Services.DataMapping;

/// <summary>
/// A transaction (table) chosen for extraction in a create or import request, with its optional
/// date window; the request-side form of the ConfiguredTransaction entity.
/// </summary>
public record ConfiguredTransactionDto(string TransactionName, DateTime? StartDateFilter, DateTime? EndDateFilter);
