/*
 * Per-connection request state: the request being filled, a processing flag and a count of body
 * bytes read.
 */
namespace Wellano.Web;

public class HttpSession
{
	public HttpRequestInfo Request { get; } = new();

	public bool ProcessingStarted { get; set; }

	public long BodyRead { get; internal set; }

	public void AddRequestHeader(string key, string value) => Request.RequestHeaders.Add(key, value);
}
