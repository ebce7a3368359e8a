namespace Wellano.Rpc.Communication;
internal static class TmpMarker { }
