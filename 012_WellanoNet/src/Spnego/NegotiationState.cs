#pragma warning disable CS1591
namespace Wellano.Net.Spnego {
    /// <summary>
    /// Compelte is spelled as it stands; callers refer to that name, so renaming breaks them.
    /// Values are implicit from 0 in declaration order, so inserting a member shifts all later
    /// ones.
    /// </summary>
    internal enum NegotiationState : int {
        Compelte = 0,    // The security context was successfully initialized. There is no need for another InitializeSecurityContext (Negotiate) call.
        Optimistic,     // The message was interpreted optimistic by the server and the mech list MIC was not verified, yet. A call to DecryptMessage (GSS_Unwrap in 
                        // GssApi) or QueryContextAttributes (GSS_Inquire_context in GssApi) with SECPKG_ATTR_NEGOTIATION_INFO returns information about 
                        // NegotiationState of the server.
        InProgress,     // The negotiation is in progress, and at least another Negotiate call is needed. (for windows SSPI SEC_I_CONTINUE_NEEDED)
                        // Direct: The negotiation uses GssApi and so it could be, that at least another Negotiate call is needed.
        Direct,
        /// <summary>
        /// Carries value 4 from its position after Direct.
        /// </summary>
        TryMulticred,   // Mutliple credentialed negotiation in progress.
    }
}
