/*
 * Field-not-found error built on BadProcessAppModelException, accepting a field id, a column id or
 * a ready details dictionary.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

public sealed class ProcessAppModelFieldNotFoundException : BadProcessAppModelException
{
    /// <summary>
    /// Both id overloads store the id's Value string under the id key, so callers see the same
    /// detail shape either way.
    /// </summary>
    public ProcessAppModelFieldNotFoundException(Apps.FieldId id) : base(
        ErrorMessageKeys.FieldNotFound,
        new Dictionary<string, string>()
        {
            ["id"] = id.Value
        })
    {
    }

    public ProcessAppModelFieldNotFoundException(Apps.DataModel.ColumnId id) : base(
        ErrorMessageKeys.FieldNotFound,
        new Dictionary<string, string>()
        {
            ["id"] = id.Value
        })
    {
    }

    /// <summary>
    /// Lets the caller supply its own detail keys while keeping the FieldNotFound message key.
    /// </summary>
    public ProcessAppModelFieldNotFoundException(Dictionary<string, string> errorDetails) : base(
        ErrorMessageKeys.FieldNotFound,
        errorDetails)
    {
    }
}
