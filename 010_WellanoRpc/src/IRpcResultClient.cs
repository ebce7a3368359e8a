namespace Wellano.Rpc;

/// <summary>
/// A client exchange whose parsed reply is kept in Result.
/// </summary>
public interface IRpcResultClient<T> : IExchange
{
    T? Result { get; }
}
