/*
 * Maps the two HttpAuthScheme values shown to their scheme tokens; any other value throws
 * InvalidOperationException.
 */
namespace Wellano.Web;

public static class HttpAuthSchemeExtension
{
  public static string AsString(this HttpAuthScheme scheme)
  {
    return scheme switch
    {
      HttpAuthScheme.Basic => "Basic",
      HttpAuthScheme.Negotiate => "Negotiate",
      _ => throw new InvalidOperationException("Not a valid authentication scheme.")
    };
  }
}
