/*
 * Names this step's internal entities by passing the pmt step name and entity name to
 * Utils.QmInternalName.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public partial class JoinProcessMinerDataMaterializationStepService
{
    public const string PmtStepName = "pmt";

    public static string InternalName(string entityName) => Utils.QmInternalName(PmtStepName, entityName);
}
