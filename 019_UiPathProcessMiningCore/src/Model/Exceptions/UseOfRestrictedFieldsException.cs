/*
 * Forbidden (403) error listing the restricted fields a request used, joined with comma and space
 * under the fields detail.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;


namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.Forbidden)]
public class UseOfRestrictedFieldsException : CustomException
{
    public UseOfRestrictedFieldsException(IEnumerable<string> usedRestrictedFields) : base(ErrorMessageKeys.UseOfRestrictedFields, ("fields", string.Join(", ", usedRestrictedFields)))
    {
    }
}
