/*
 * Splits a SAS URI into the URI text, the first host label, the first path segment and the query
 * token, and returns null for null or unsplittable URIs.
 */
namespace UiPath.ProcessMining.Core.Apps
{
    public static class SasUriInfoExtensions
    {
        public static SasUriInfo? FromUri(this Uri sasUri)
        {
            if (sasUri == null)
            {
                return null;
            }

            try
            {
                var subscriptionIdSubdomain = sasUri.Host.Split('.')[0];
                var containerName = sasUri.Segments[1]; // 0th segment is "/"
                // Substring(1) drops the leading '?'; with no query it throws, and the method
                // returns null.
                var sasToken = sasUri.Query.Substring(1);
                return new SasUriInfo(sasUri.ToString(), subscriptionIdSubdomain, containerName, sasToken);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
            catch (IndexOutOfRangeException)
            {
                return null;
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
        }
    }
}
