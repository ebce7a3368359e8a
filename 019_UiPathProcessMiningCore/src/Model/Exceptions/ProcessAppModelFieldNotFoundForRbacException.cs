/*
 * Error for a field missing from a set of rules, built on BadProcessAppModelException with the
 * SetOfRulesFieldNotFound key.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

public sealed class ProcessAppModelFieldNotFoundForRbacException : BadProcessAppModelException
{
    /// <summary>
    /// A plain string id becomes the single id detail. The other constructor accepts any details.
    /// </summary>
    public ProcessAppModelFieldNotFoundForRbacException(string id) : base(
        ErrorMessageKeys.SetOfRulesFieldNotFound,
        new Dictionary<string, string>
        {
            ["id"] = id
        })
    {
    }

    public ProcessAppModelFieldNotFoundForRbacException(Dictionary<string, string> errorDetails) : base(
        ErrorMessageKeys.SetOfRulesFieldNotFound,
        errorDetails)
    {
    }
}
