/*
 * Holds either a ready value or a Task that produces it. IsAsync tells which one is set, and the
 * unused member stays default or null.
 */
using System.Threading.Tasks;

namespace Wellano.Rpc;

public readonly struct SyncOrAsync<T>
{
    public readonly bool IsAsync;
    public readonly T? Value;
    public readonly Task<T?>? GetValueAsync;

    public SyncOrAsync(in T? value)
    {
        IsAsync = false;
        Value = value;
        GetValueAsync = null;
    }

    public SyncOrAsync(in Task<T?> getValueAsync)
    {
        IsAsync = true;
        Value = default;
        GetValueAsync = getValueAsync;
    }
}
