/*
 * Pairs a sequence of selections with a set of runtime parameters they can refer to. SetParameters
 * refills that set and then rebinds every selection's parameter references to members of it.
 * ApplyParameterValues later pushes resolved values into the selections. WithSelections builds a
 * new instance for other selections that carries over the same parameters.
 */
using System.Collections.Generic;
using Wellano.Json;

namespace Wellano.Extractors.Common;
public readonly struct ParameterizedSelections
{
    private readonly IEnumerable<Selection> selections;

    public ComplexRuntimeParameterSet Parameters { get; }

    public ParameterizedSelections()
    {
        this.selections = System.Array.Empty<Selection>();
        this.Parameters = new();
    }

    public ParameterizedSelections(in IEnumerable<Selection> selections)
    {
        this.selections = selections;
        Parameters = new();
    }

    private void ReplaceSelectionParameterReferences()
    {
        // With no parameters, selections keep their existing references instead of being rebound
        // against an empty set.
        if (Parameters.Count == 0)
            return;

        foreach (var selection in selections)
        {
            selection.ReplaceParameterReferences(Parameters);
        }
    }

    public void SetParameters(in ComplexRuntimeParameterSet runtimeParameters)
    {
        // The set is cleared and refilled in place. The struct being readonly fixes only the
        // reference, not the set's contents.
        Parameters.Clear();
        foreach (var parameter in runtimeParameters)
        {
            Parameters.Add(parameter);
        }

        ReplaceSelectionParameterReferences();
    }

    private ParameterizedSelections(in ParameterizedSelections template, in IEnumerable<Selection> selections)
    {
        this.selections = selections;
        // Parameters must exist before SetParameters copies the template's parameters into it and
        // rebinds the new selections.
        Parameters = new();
        SetParameters(template.Parameters);
    }

    public ParameterizedSelections WithSelections(in IEnumerable<Selection> newSelections) => new(this, newSelections);

    public void ApplyParameterValues(in System.Func<RuntimeParameter, object> provideValue, in Logging.ILog logger)
    {
        foreach (var selection in selections)
        {
            selection.ApplyParameterValues(provideValue, logger);
        }
    }
}
