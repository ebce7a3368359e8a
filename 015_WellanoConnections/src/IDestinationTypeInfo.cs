/*
 * Read-only facts about a destination type: license name, pull flag, result type, and complex
 * parameter set support.
 */
using Wellano.Licensing;

namespace Wellano.Connections
{
    public interface IDestinationTypeInfo
    {
        LicenseDestination LicenseName { get; }
        bool IsPullDestination { get; }
        DestinationResultType DestinationResultType { get; }


        bool ComplexParameterSetsSupported { get; }
    }
}
