using Wellano.Extractors.Conversion;
using Wellano.Json;
using Wellano.Persistence;
using Wellano.Persistence.Error;

namespace Wellano.Connections
{
    /// <summary>
    /// Base class for settings that configure the behavior of <see cref="IDestination"/> implementations
    /// that extend this class.
    /// </summary>
    public abstract class DestinationSettings : DestinationSettingsBase
    {
        /// <summary>
        /// Returns <see langword="true"/> when the given <paramref name="other"/> settings are compatible
        /// with this instance's settings.
        /// </summary>
        /// <remarks>
        /// Two settings of the same type are considered compatible by default.
        /// Override to implement custom logic.
        /// </remarks>
        public virtual bool IsCompatible(DestinationSettings? other)
        {
            // Null is never compatible; otherwise only the exact runtime type counts, so a
            // subclass and its base are not compatible.
            if (other == null)
            {
                return false;
            }
            return other.GetType() == this.GetType();
        }
    }
}
