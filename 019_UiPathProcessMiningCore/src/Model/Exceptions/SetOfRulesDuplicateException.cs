using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

/// <summary>
/// Maps to HTTP 409 when the app already has a set of rules of that name.
/// </summary>
[StatusCode(HttpStatusCode.Conflict)]
public sealed class SetOfRulesDuplicateException : CustomException
{
    public SetOfRulesDuplicateException() : base(ErrorMessageKeys.DuplicateSetOfRulesName, Array.Empty<(string, string)>())
    {
    }
}
