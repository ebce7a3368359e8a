namespace Wellano.Extractors.Common
{
    /// <summary>
    /// How a connection logs on to SAP: with user and password (the default), through secure
    /// network communication, or with a logon ticket from a ticket issuer.
    /// </summary>
    public enum SapAuthenticationMode
    {
        Password = 0,
        Snc = 1,
        TicketIssuer = 2,

        WindowsAuthentication = TicketIssuer,
    }

    /// <summary>
    /// Where the SAP user comes from: the stored connection (the default), the caller, the
    /// caller's Windows identity, a client certificate enrolled on the caller's behalf, or an
    /// external id.
    /// </summary>
    public enum SapCredentialsMode
    {
        FromConfigUser = 0,
        UserAndPasswordFromCaller = 1,
        Impersonate = 2,
        EnrollOnBehalfOf = 3,
        ExternalId = 4,
        SapLogon = 5,

        Stored = FromConfigUser,
        UsingPassword = FromConfigUser,
        Prompt = UserAndPasswordFromCaller,
        Impersonation = Impersonate,
        Eobo = EnrollOnBehalfOf,
    }
}
