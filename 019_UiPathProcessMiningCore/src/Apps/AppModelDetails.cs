/*
 * Groups the inputs for an app's model: restricted field ids, a combined rules spec,
 * materialization details and an optional user data model. The convenience constructors fill the
 * field set and rules with new, empty instances, and the data-model-only one sets the ingestion
 * version to the current version.
 */
using UiPath.ProcessMining.Core.Apps.DataModel;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Model.Permissions;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Apps
{
    /// <summary>
    /// Record equality compares the HashSet and DTO members with their default equality, so two
    /// details with equal-looking but separate sets may differ.
    /// </summary>
    public record AppModelDetails(
        HashSet<FieldId> RestrictedFieldIds,
        CombinedSetOfRulesSpecDto SetOfRules,
        MaterializationDetailsDto MaterializationDetails,
        DataModelDto? UserDataModelDto = null)
    {
        /// <summary>
        /// <inheritdoc cref="DataModelDto"/>
        /// </summary>
        public AppModelDetails(
            MaterializationDetailsDto materializationDetails,
            DataModelDto? userDataModelDto = null) : this(
            new(),
            new(),
            materializationDetails,
            userDataModelDto)
        {
        }

        /// <summary>
        /// <inheritdoc cref="DataModelDto"/>
        /// </summary>
        public AppModelDetails(DataModelDto userDataModelDto) : this(new(), new(),
            new MaterializationDetailsDto
            {
                IngestionVersion = IngestionVersionSet.CurrentVersion
            },
            userDataModelDto)
        {
        }
    }
}
