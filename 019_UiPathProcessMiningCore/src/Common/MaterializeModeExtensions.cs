/*
 * Converts materialize modes into a lowercase command token and into a readable phrase for
 * messages.
 */
namespace UiPath.ProcessMining.Core.Common;

public static class MaterializeModeExtensions
{
    /// <summary>
    /// For example, MaterializeMode.Full becomes "full".
    /// </summary>
    public static string ToCommandString(this MaterializeMode mode) => $"{mode}".ToLowerInvariant();

    /// <summary>
    /// With no discard arm, any value besides the three listed throws at run time.
    /// </summary>
    public static string ToFriendlyName(this MaterializeMode mode) => mode switch
    {
        MaterializeMode.Materialize => "data optimization",
        MaterializeMode.Prepare => "data preparation",
        MaterializeMode.Full => "data preparation and optimization"
    };
}
