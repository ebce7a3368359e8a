/*
 * Wraps another app context: GenerateApp first builds the inner application from the same
 * settings, then returns it inside a CorsProvider that carries the configured origins, methods and
 * headers.
 */
using System.Collections.Generic;
using Wellano.Logging;

namespace Wellano.Web;

public class CorsAppContext(ILog log, IList<string> corsUrls, IList<HttpMethod> allowedMethods, IEnumerable<string> allowedHeaders, IAppContext innerApp) : IAppContext
{
	public IServerApplication GenerateApp(HttpSettings settings)
	{
		var innerSettings = innerApp.GenerateApp(settings);
		return new CorsProvider(log, corsUrls, allowedMethods, allowedHeaders, innerSettings);
	}
}
