namespace Wellano.Rpc.Server;
internal static class TmpMarker { }
