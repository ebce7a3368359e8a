using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;

/// <summary>
/// A source connection that cannot be used (invalid, disabled, unsupported connector, version or
/// sign-in); answered as HTTP 400 with the connection's id and name.
/// </summary>
[StatusCode(HttpStatusCode.BadRequest)]
public class ConnectionException : CustomException
{
    public ConnectionException(ErrorMessageKeys key, Guid connectionId, string connectionName)
        : base(key, ("connectionId", connectionId.ToString()), ("connectionName", connectionName))
    {
    }
}
