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
    Admin = Create | 1 << 3
}
