using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

/// <summary>
/// The app's set of rules cannot be applied to its model; answered as HTTP 400.
/// </summary>
public sealed class BadAppRulesException : BadRequestException
{
    public BadAppRulesException(ErrorMessageKeys errorMessageKey, params (string Key, string Value)[] errorDetails)
        : base(errorMessageKey, errorDetails)
    {
    }
}
