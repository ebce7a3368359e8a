/*
 * Appends a path segment or query string to a Uri through UriBuilder, joining them with exactly
 * one slash or ampersand.
 */
namespace UiPath.ProcessMining.Core.Extensions;

public static class UriExtensions
{
    public static Uri AddPath(this Uri baseUri, string path)
    {
        var builder = new UriBuilder(baseUri);
        // For example, "/api/" plus "/v1" gives "/api/v1".
        builder.Path = builder.Path.TrimEnd('/') + "/" + path.TrimStart('/');
        return builder.Uri;
    }

    public static Uri AddQuery(this Uri baseUri, string query)
    {
        var builder = new UriBuilder(baseUri);
        // The Query getter includes a leading '?', so it is trimmed before "&" is appended.
        builder.Query = string.IsNullOrEmpty(builder.Query)
            ? query
            : builder.Query.TrimStart('?') + "&" + query;
        return builder.Uri;
    }
}
