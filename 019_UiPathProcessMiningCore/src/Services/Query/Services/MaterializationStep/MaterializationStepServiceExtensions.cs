/*
 * Derives a step's name by removing a suffix taken from the step interface name. For example,
 * GetDataModelTablesMaterializationStepService gives GetDataModelTables.
 */
using System;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public static class MaterializationStepServiceExtensions
{
    private static readonly string StepNamePostfix;

    static MaterializationStepServiceExtensions()
    {
        var interfaceName = nameof(IMaterializationStepService);
        // Dropping the leading character leaves MaterializationStepService.
        StepNamePostfix = interfaceName[1..];
    }

    public static string GetStepName(this IMaterializationStepService step)
    {
        var className = step.GetType().Name;
        // A class not ending in the suffix fails here instead of getting a wrong name.
        if (!className.EndsWith(StepNamePostfix)) throw new InvalidOperationException("Invalid service name");
        return className[..^StepNamePostfix.Length];
    }
}
