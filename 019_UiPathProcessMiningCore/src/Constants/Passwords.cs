/*
 * Fixed five-asterisk text to show in place of a password.
 */
namespace UiPath.ProcessMining.Core.Constants;

public static class Passwords
{
    public const string Mask = "*****";
}
