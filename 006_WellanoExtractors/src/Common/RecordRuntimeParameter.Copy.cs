namespace Wellano.Extractors.Common;

public sealed partial class RecordRuntimeParameter
{
    /// <summary>
    /// Copies each element, the copies getting the new record as parent.
    /// </summary>
    public override object ObjectCopyDeep()
    {
        var copy = new RecordRuntimeParameter(Name, Description) { IsExternal = IsExternal };
        foreach (var element in elements)
        {
            copy.Add(element.CopyDeep());
        }

        return copy;
    }
}
