/*
 * Renders an execution mode as its lowercase enum name, for command-line use.
 */
namespace UiPath.ProcessMining.Core.Common;

public static class DbtExecutionModeExtensions
{
    public static string ToCommandString(this DbtExecutionMode mode)
    {
        return $"{mode}".ToLowerInvariant();
    }
}
