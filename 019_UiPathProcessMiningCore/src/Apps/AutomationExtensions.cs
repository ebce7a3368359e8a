/*
 * Checks a list of automation definitions in three passes and throws on the first failure:
 * repeated ids, input fields the supplied lookup cannot resolve, then automatic triggers without
 * conditions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;

namespace UiPath.ProcessMining.Core.Apps;

public static class AutomationExtensions
{
    /// <summary>
    /// Ensures that the automations are valid.
    /// </summary>
    /// <exception cref="BadProcessAppModelException">
    /// Thrown if automations are not valid.
    /// </exception>
    public static void Validate(this IList<AutomationDto> automations, TryGetFieldFunc tryGetField)
    {
        // Comparing the count with the distinct-id count catches any repeat; ids [1, 2, 1] give 3
        // against 2 and throw.
        if (automations.Count != automations.Select(a => a.Id).Distinct().Count())
        {
            throw new BadProcessAppModelException(ErrorMessageKeys.DuplicateAutomationIds);
        }

        // Only AutomationInputFieldDto input values name a field; other values are skipped, and
        // the found field itself is discarded.
        foreach (var automationFieldId in automations.SelectMany(a => a.InputData.Values).OfType<AutomationInputFieldDto>().Select(i => i.Id))
        {
            if (!tryGetField(automationFieldId, out var _))
            {
                throw new ProcessAppModelFieldNotFoundException(automationFieldId);
            }
        }

        foreach (var automationDto in automations)
        {
            // A null TriggerConditions does not match this pattern, so only an empty array is
            // rejected.
            if (automationDto is { Trigger: AutomationTriggerType.Automatic, TriggerConditions.Length: 0 })
            {
                throw new BadProcessAppModelException(ErrorMessageKeys.MissingTriggerConditions, [("automationId", automationDto.Id.ToString())]);
            }
        }
    }
}
