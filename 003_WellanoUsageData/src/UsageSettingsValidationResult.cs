using Wellano.Json;

namespace Wellano.UsageData
{
    /// <summary>
    /// Describes a validation problem of usage data settings
    /// </summary>
    public readonly struct UsageSettingsValidationResult
    {
        public UsageSettingsValidationResult(
            string name,
            string description)
        {
            Name = name;
            Description = description;
        }

        #region Public Properties
        /// <summary>
        /// A speaking name for this kind of problem
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// More detailed information about this problem
        /// </summary>
        public string Description { get; }
        #endregion
    }
}
