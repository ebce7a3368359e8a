/*
 * Immutable records for transactions and their automation details; IsDefaultTransaction may be
 * null.
 */
namespace UiPath.ProcessMining.Core.Apps;

public record AvailableTransaction(string TransactionName, DateTime LastExecutedTimestamp, bool? IsDefaultTransaction);

public record AvailableTransactionsGetResponse(IList<AvailableTransaction> Transactions);

public record TransactionDetailsDto(string TransactionName, string AutomationName, string AutomationType);

/// <summary>
/// Holds the same automation fields as TransactionDetailsDto, without TransactionName.
/// </summary>
public record TransactionDetails(string AutomationName, string AutomationType);
