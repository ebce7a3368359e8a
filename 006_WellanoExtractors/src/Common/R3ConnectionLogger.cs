/*
 * Writes details of an ERPConnect.R3Connection to a sourced log. LogCommonProperties and
 * LogSncSettings report the configured settings, and the password is reported only as present or
 * absent. GetConnectionInfo builds a summary from an open connection and throws when it is closed.
 */
using Wellano.Logging;

namespace Wellano.Extractors.Common
{
	public readonly struct R3ConnectionLogger
	{
		private readonly LogWithSource log;
		private readonly ERPConnect.R3Connection r3Connection;
		public R3ConnectionLogger(in LogWithSource log,
			in ERPConnect.R3Connection r3Connection)
		{
			this.log = log;
			this.r3Connection = r3Connection;
		}
		public void LogCommonProperties()
		{
			var loadBalancing = r3Connection.UsesLoadBalancing
				? "via load balancing"
				: "application server";
			var protocol =
				ERPConnect.ClientProtocol.NWRFC == r3Connection.Protocol
					? "NetWeaver"
					: "Classic";
			var sapGuiStatus = r3Connection.UseGui
				? "enabled"
				: "disabled";
			log.Debug($"'Use SAPGUI' expert option is {sapGuiStatus}");
			log.Debug($"Connecting to SAP {loadBalancing}, using {protocol} RFC SDK");
			if (!string.IsNullOrEmpty(r3Connection.LogDir)) {
				// Logged as a warning because trace files are written whenever a log directory is
				// set.
				log.Warn($"Trace files are saved to '{r3Connection.LogDir}'");
			}
			log.Debug($"Client '{r3Connection.Client}',  language '{r3Connection.Language}'");
			var userName = string.IsNullOrEmpty(r3Connection.UserName) ? "is undefined" : r3Connection.UserName;
			// Only whether a password exists is logged, never its text.
			var password = string.IsNullOrEmpty(r3Connection.Password) ? "is undefined" : "has been provided";
			log.Debug($"User {userName}, Password {password}");
		}
		public void LogSncSettings()
		{
			log.Debug($"SNC partner name '{r3Connection.SNCSettings.PartnerName}', library '{r3Connection.SNCSettings.LibraryPath}'");
		}
		public FormattableString GetConnectionInfo()
		{
			if (!r3Connection.IsOpen) {
				throw new InvalidOperationException("Connection is closed.");
			}
			// The instance is formatted as two digits in invariant culture, so 3 becomes "03".
			var instance = r3Connection.SystemNumber.ToString("D2",
				System.Globalization.CultureInfo.InvariantCulture);
			return $"Connected to SAP host '{r3Connection.Host}', instance {instance}, release {r3Connection.PartnerRelease?.Trim()}, codepage {r3Connection.Codepage}, user '{r3Connection.UserName}'";
		}
	}
}
