/*
 * Runs a caller's delegate inside a database transaction, with or without a result, at
 * Serializable isolation unless another IsolationLevel is passed. The delegate receives the
 * cancellation token. Caller-information attributes record which member, file and line requested
 * the transaction.
 */
using System.Data;
using System.Runtime.CompilerServices;

namespace UiPath.ProcessMining.Core.Services.TransactionDurationTracker;

public interface ITransactionDurationTrackerService
{
    Task ExecuteInTransactionAsync(
        Func<CancellationToken, Task> action,
        IsolationLevel isolationLevel = IsolationLevel.Serializable,
        CancellationToken cancellationToken = default,
        [CallerMemberName] string memberName = "",
        [CallerFilePath] string sourceFilePath = "",
        [CallerLineNumber] int sourceLineNumber = 0);

    /// <summary>
    /// This generic variant hands the delegate's result back to the caller.
    /// </summary>
    Task<T> ExecuteInTransactionAsync<T>(
        Func<CancellationToken, Task<T>> action,
        IsolationLevel isolationLevel = IsolationLevel.Serializable,
        CancellationToken cancellationToken = default,
        [CallerMemberName] string memberName = "",
        [CallerFilePath] string sourceFilePath = "",
        [CallerLineNumber] int sourceLineNumber = 0);
}
