/*
 * Computes fixed paths for one product when it is built. The TLS, permission and endpoint settings
 * shared by all servers sit in "servers" below the config directory, and the license file and its
 * fallback sit in the product directory.
 */
using System.IO;

namespace Wellano.Persistence.PathMappings.Collections
{
	public readonly struct ProductPathMappings
	{
		public string Name                     { get; }
		public string BaseDirectoryPath        { get; }
		public string ConfigDirectory          { get; }
		public string AllServersConfigDirectory { get; }
		public string TlsSettings              { get; }
		public string ServerPermission         { get; }
		public string LicensePath              { get; }
		public string LicenseFallbackPath      { get; }
		public string Endpoint                 { get; }

		public ProductPathMappings(string productName, string productDirectory, string configDirectory)
		{
			Name                     = productName;
			BaseDirectoryPath        = productDirectory;
			ConfigDirectory          = configDirectory;

			AllServersConfigDirectory = Path.Combine(ConfigDirectory, "servers");

			TlsSettings              = Path.Combine(AllServersConfigDirectory, "tls.json");
			ServerPermission         = Path.Combine(AllServersConfigDirectory, "permission.json");

			Endpoint                 = Path.Combine(AllServersConfigDirectory, "endpoint.json");

			// The license file name comes from the product name. For example, product "Demo" with
			// directory "/opt/demo" gives "/opt/demo/DemoLicense.json", and the fallback puts an
			// underscore in front: "/opt/demo/_DemoLicense.json".
			LicensePath              = Path.Combine(BaseDirectoryPath, Name + "License.json");
			
			LicenseFallbackPath      = Path.Combine(BaseDirectoryPath, "_" + Name + "License.json");
		}
	}
}
