/*
 * Payment Required (402) error whose message key is chosen by the caller and which carries no
 * detail values.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.PaymentRequired)]
public class EntitlementNotAllowedException : CustomException
{
    public EntitlementNotAllowedException(ErrorMessageKeys errorMessageKeys) : base(errorMessageKeys, Array.Empty<(string, string)>()) { }
}
