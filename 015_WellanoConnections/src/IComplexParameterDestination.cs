/*
 * An IDestination that also takes parameter values, list-step calls and an Init call.
 */
using System;
using Wellano.Extractors.Common;

namespace Wellano.Connections
{
    public interface IComplexParameterDestination : IDestination, IDisposable
    {
        void SetValue(RuntimeParameter parameter, object? value);
        void ListMoveNext(ListRuntimeParameter list);
        void Init();
    }
}
