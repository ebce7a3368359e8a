namespace Wellano.Common.Helper;

/// <summary>
/// Argument checks.
/// </summary>
public static class Guard
{
    public static void IsNotNull(object? value, string name)
    {
        if (value is null) throw new ArgumentNullException(name);
    }
}
