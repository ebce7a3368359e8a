using System.Security.Claims;
using Wellano.Connections.Parameters;
using Wellano.Extractors.Common;
using Wellano.Json;
using Wellano.Persistence.Infos;

namespace Wellano.Connections
{
    /// <summary>
    /// Interface for destination definitions.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Do not write interface code that is specify to a destination in any way.
    /// </para>
    /// <para>
    /// Both the name of the destination definition and the root output directory must be set before the destination definition is serialized in any way.
    /// </para>
    /// <para>
    /// The destination definition also contains informations about which part is relevant for data access chackes.
    /// </para>
    /// </remarks>
    public interface IDestinationDefinition : IConnectionDefinition, IJsonSerializable
    {
        IDestinationTypeInfo DestinationInfo { get; }

        IDestination NewDestination(DestinationSettingsBase settings, JobInfo jobInfo);
        DestinationSettingsBase NewSettings();

        /// <summary>
        /// Gets the run parameters of the connection definition. Valid unplugged.
        /// </summary>
        RunParameterCollection NewRunParameters();

        /// <summary>
        /// Gets the run parameters of the destination. Must be plugged to a JobDefinition instance to be valid.
        /// </summary>
        ScalarRuntimeParameterSet RunParameters();

        /// <summary>
        /// Fills parameter values through the delegate; a false result means no value was supplied.
        /// </summary>
        void ApplyRuntimeParameters(TryGetParameterValue tryGetParameterValue);

        /// <summary>
        /// Returns true and sets the value when the parameter has a value for this run.
        /// </summary>
        public delegate bool TryGetParameterValue(ScalarRuntimeParameter parameter, out object? value);
    }
}
