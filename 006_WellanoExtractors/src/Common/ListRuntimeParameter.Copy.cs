namespace Wellano.Extractors.Common;

public sealed partial class ListRuntimeParameter
{
    public ListRuntimeParameter(in string name, in string description) : base(name, description) { }

    /// <summary>
    /// Copies the template that is set, with its own copy of the template.
    /// </summary>
    public override object ObjectCopyDeep()
    {
        var copy = new ListRuntimeParameter(Name, Description) { IsExternal = IsExternal };
        if (scalarTemplate != null) copy.ScalarTemplate = scalarTemplate.CopyDeep();
        if (recordTemplate != null) copy.RecordTemplate = recordTemplate.CopyDeep();
        if (listTemplate != null) copy.ListTemplate = listTemplate.CopyDeep();
        return copy;
    }
}
