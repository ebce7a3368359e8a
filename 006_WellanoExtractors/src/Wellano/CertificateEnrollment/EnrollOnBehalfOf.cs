using Wellano.Json;

namespace Wellano.CertificateEnrollment
{
    /// <summary>
    /// Settings for logging on with a client certificate enrolled on the caller's behalf. Nothing
    /// here reads them yet; they are kept with the connection as stored.
    /// </summary>
    public sealed class EnrollOnBehalfOf : JsonSerializableObject
    {
    }
}
