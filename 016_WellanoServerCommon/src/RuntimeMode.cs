namespace Wellano.Server.Common;

/// <summary>
/// FromRuntimeMode supplies the switch set for each member; a new member needs a case there or it
/// throws.
/// </summary>
public enum RuntimeMode
{
    Yunio,
    Xu,
    Bc,
    // The test builders' name for the client runtime.
    Client = Xu
}
