/*
 * Lists the outcomes of parsing an address: success or one failure reason.
 */
namespace Wellano.Net;

public enum AddressParsingState
{
    Success,
    InvalidPort,
    MissingPort,
    ZeroPort,
    InvalidHost,
    InvalidIPv6Notation,
    Unknown
}
