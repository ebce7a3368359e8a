/*
 * Supplies the CSV test destination's date rules: valid dates span years 1 through 9999, invalid
 * ones become DateTime(1970, 1, 2), DateFormat stays null, and names get no converter or suffix.
 */
using System;
using Wellano.Connections;
using Wellano.Extractors.Conversion;


namespace Tests.Core.Builder
{
    internal class CsvDestinationSettings : DestinationSettingsBase
    {
        protected override DateTime DateMinValid => new DateTime(1, 1, 1);

        protected override DateTime DateMaxValid => new DateTime(9999, 12, 31);

        protected override DateTime? InvalidDateReplacement => new DateTime(1970, 1, 2);

        protected override string DateFormat { get; }
        protected override NameConverter NameConverter => null;
        protected override string NameSuffix => null;
    }
}
