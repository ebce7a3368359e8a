/*
 * Reports the CSV test destination as a pull destination for table results, licensed as a table
 * destination, without complex parameter sets.
 */
using Wellano.Connections;
using Wellano.Licensing;


namespace Tests.Core.Builder
{
    internal class CsvDestinationTypeInfo : IDestinationTypeInfo
    {
        public LicenseDestination LicenseName => LicenseDestination.TableDestination;

        public bool IsPullDestination => true;

        public DestinationResultType DestinationResultType => DestinationResultType.Table;

        public bool ComplexParameterSetsSupported => false;
    }
}
