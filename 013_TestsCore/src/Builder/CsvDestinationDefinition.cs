/*
 * Defines the CSV test destination: it hands out CsvDestinationSettings, empty run parameter
 * collections and a CsvDestination that writes to the job's output stream. NewDestination does not
 * read its settings argument, and a null jobInfo.OutputStream makes the CsvDestination constructor
 * throw ArgumentNullException. ReadJson and WriteJson throw NotImplementedException when called.
 */
using System;
using Wellano.Connections;
using Wellano.Connections.Parameters;
using Wellano.Extractors.Common;
using Wellano.Licensing;
using Wellano.Persistence.Infos;


namespace Tests.Core.Builder
{
    internal class CsvDestinationDefinition : IDestinationDefinition
    {
        public string Name { get; set; } = string.Empty;

        public IDestinationTypeInfo DestinationInfo { get; } = new CsvDestinationTypeInfo();

        public ConnectionType ConnectionType => ConnectionType.DestinationCSV;

        public bool ReadJson(Wellano.Json.JsonReader reader)
        {
            throw new NotImplementedException();
        }

        public void WriteJson(Wellano.Json.JsonWriter writer)
        {
            throw new NotImplementedException();
        }

        public IDestination NewDestination(DestinationSettingsBase settings, JobInfo jobInfo)
        {
            return new CsvDestination(jobInfo.OutputStream);
        }

        public DestinationSettingsBase NewSettings()
        {
            return new CsvDestinationSettings();
        }

        public RunParameterCollection NewRunParameters()
        {
            return new RunParameterCollection();
        }

        public ScalarRuntimeParameterSet RunParameters()
        {
            return new ScalarRuntimeParameterSet();
        }

        /// <summary>
        /// Runtime parameters are accepted but change nothing, because this definition has no
        /// parameters to apply.
        /// </summary>
        public void ApplyRuntimeParameters(IDestinationDefinition.TryGetParameterValue tryGetParameterValue)
        {
        }
    }
}
