/*
 * Lists message types, each with its own fixed numeric code, with None as zero.
 */
namespace Wellano.Extractors.Common;

public enum BapiMType
{
    None = 0,
    Success = 83,
    Error = 69,
    Warning = 87,
    Info = 73,
    Abort = 65
}
