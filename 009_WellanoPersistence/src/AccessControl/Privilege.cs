namespace Wellano.Persistence.AccessControl;

/// <summary>
/// A privilege.
/// </summary>
[Flags]
public enum Privilege
{
    /// <summary>
    /// No privilege.
    /// </summary>
    None = 0,
    
    /// <summary>
    /// Read privilege.
    /// </summary>
    Read = 1 << 0,

    /// <summary>
    /// Write privilege. Implies Read.
    /// </summary>
    Write = Read | 1 << 1,

    /// <summary>
    /// Create privilege. Implies Write and Read.
    /// </summary>
    Create = Write | 1 << 2,

    /// <summary>
    /// Admin privilege. Implies Create, Write, and Read.
    /// </summary>
    Admin = Create | 1 << 3,

    // Names other versions' callers use, each an alias of the level above that it needs.
    READ = Read, Browse = Read, Retrieve = Read, Access = Read, ConnectToServerRpc = Read, ImpersonateAndRead = Read,
    Exchanges = Read, RightToViewConnection = Read, RightToViewExtraction = Read, RightToViewUser = Read,
    WRITE = Write, Edit = Write, Execute = Write, Test = Write, RightToModifyConnection = Write,
    RightToModifyExtraction = Write, RightToModifyUser = Write, RightToSetPassword = Write,
    CONFIGURE = Create, Delete = Create, RightToCreateUserWithoutPassword = Create, RightToCreateUserWithPassword = Create,
    RightToDeleteUser = Create,
    Server = Admin, ChangePermission = Admin, RightToCreateUserWithPasswordAndAdmin = Admin
}
