/*
 * Two Service Unavailable (503) errors that can wrap an optional inner exception. One names the
 * unavailable service under serviceName, and the other is a data pipeline timeout whose message
 * key the caller chooses.
 */
using System.Net;
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

[StatusCode(HttpStatusCode.ServiceUnavailable)]
public class ServiceUnavailableException : CustomException
{
    public ServiceUnavailableException(string serviceName, Exception innerException = null) : base(ErrorMessageKeys.ServiceUnavailable, innerException, ("serviceName", serviceName))
    {
    }
}

[StatusCode(HttpStatusCode.ServiceUnavailable)]
public class DatapipelineTimeoutException : CustomException
{
    public DatapipelineTimeoutException(ErrorMessageKeys key, Exception innerException = null) : base(key, innerException, Array.Empty<(string, string)>())
    {
    }
}
