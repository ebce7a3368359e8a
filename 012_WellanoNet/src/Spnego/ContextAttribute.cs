/*
 * Names the SSPI context attribute that returns the access token.
 */
namespace Wellano.Net.Spnego {
	enum ContextAttribute {
		AccessToken = 18
	}
}
