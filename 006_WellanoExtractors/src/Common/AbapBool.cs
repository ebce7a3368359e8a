/*
 * Supplies the ABAP flag literals as quoted text: 'X' and blank.
 */
namespace Wellano.Extractors.Common;

public static class AbapBool
{
    public static string True => "'X'";

    public static string False => "' '";
}
