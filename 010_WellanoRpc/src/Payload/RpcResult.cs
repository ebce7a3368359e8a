/*
 * Immutable result that holds either a non-null success value or an ErrorInfo, with State saying
 * which. Reading the side that is not set throws InvalidOperationException.
 */
using System;

using Wellano.Rpc.Error;

namespace Wellano.Rpc.Payload
{
    public readonly struct RpcResult<T>
    {
        public ResultState State { get; }

        private readonly T? ok;
        public T Ok
        {
            get
            {
                // The null check stands in for a state check; this works because FromSuccess
                // rejects null values.
                if (ok is null)
                {
                    throw new InvalidOperationException("Cannot access value in error state.");
                }
                return ok;
            }
        }
        private readonly ErrorInfo? err;
        public ErrorInfo Err => err ?? throw new InvalidOperationException("Cannot access error in ok state.");

        private RpcResult(ErrorInfo err)
        {
            State = ResultState.None;
            State = ResultState.Err;
            this.err = err;
            ok = default;
        }

        private RpcResult(T val)
        {
            State = ResultState.None;
            State = ResultState.Ok;
            err = null;
            ok = val;
        }

        /// <summary>
        /// Both factories reject null, so a result built through them has exactly one side set. A
        /// default-initialized struct has neither side set, so both accessors throw.
        /// </summary>
        public static RpcResult<T> FromSuccess(T val) => new(val ?? throw new ArgumentNullException(nameof(val)));

        public static RpcResult<T> FromError(ErrorInfo val) => new(val ?? throw new ArgumentNullException(nameof(val)));
    }
}
