/*
 * Holds the findings of a reference-field check: three flags and the set of foreign keys whose
 * references are broken. Reset clears them in place and returns the same instance for reuse.
 */
using System.Collections.Generic;
using UiPath.ProcessMining.Core.Apps;

namespace UiPath.ProcessMining.Core.Services.Query.Services.MaterializationStep;

public class ValidateReferenceFieldDataContext
{
    public bool CasesWithoutEvents { get; set; }

    public bool EventsWithoutCases { get; set; }

    public bool ModelOnlyEventsWithoutCase { get; set; }

    public ISet<ReferenceField> ForeignKeysWithBrokenReferences { get; set; } = new HashSet<ReferenceField>();

    public ValidateReferenceFieldDataContext Reset()
    {
        this.CasesWithoutEvents = false;
        this.EventsWithoutCases = false;
        this.ModelOnlyEventsWithoutCase = false;
        // Assigns a new set rather than clearing, so a set taken earlier keeps its contents.
        this.ForeignKeysWithBrokenReferences = new HashSet<ReferenceField>();
        return this;
    }
}
