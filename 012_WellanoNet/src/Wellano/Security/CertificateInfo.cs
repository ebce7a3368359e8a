using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

using Wellano.Common;
using Wellano.Json;


namespace Wellano.Security {

	/// <summary>Information about a possibly hosted Certificate installed on this machine</summary>
	public sealed class CertificateInfo : JsonSerializableObject {

		/// <summary>Store used if none is specified</summary>
		private const string DefaultStore = "MY";

		/// <summary>Store location used if none is specified</summary>
		private const StoreLocation DefaultStoreLocation = StoreLocation.LocalMachine;

		/// <summary>Subject distinguished name</summary>
		private string subjectAltName;
		/// <summary>Subject distinguished name</summary>
		public string SubjectAltName { get { return subjectAltName ?? string.Empty; } set { subjectAltName = StringHelper.TrimNull(value); } }

		/// <summary>X509v3 Issuer Alternative Name</summary>
		private string issuer;
		/// <summary>X509v3 Issuer Alternative Name</summary>
		public string Issuer { get { return issuer ?? string.Empty; } set { issuer = StringHelper.TrimNull(value); } }

		/// <summary>Timestamp until when this certificate is valid</summary>
		public DateTime? NotAfter { get; set; }

		/// <summary>The thumb print or hash code of this certificate</summary>
		private string thumbprint;
		/// <summary>The thumb print or hash code of this certificate</summary>
		public string Thumbprint { get { return thumbprint ?? string.Empty; } set { thumbprint = StringHelper.TrimNull(value); } }

		/// <summary>Name of the store to look for this certificate</summary>
		private string store;
		/// <summary>Name of the store to look for this certificate</summary>
		public string Store { get { return store ?? DefaultStore; } set { store = DefaultStore.Equals(value, StringComparison.Ordinal) ? null : value; } }

		/// <summary>Current user or local machine</summary>
		private StoreLocation? storeLocation;
		/// <summary>Gets or sets a value whether certificate is located for user or whole machine</summary>
		/// <value>The store location, defaults to the local machine</value>
		public StoreLocation Location { get { return storeLocation ?? DefaultStoreLocation; } set { storeLocation = DefaultStoreLocation == value ? null : value; } }

		/// <summary>
		/// Retrieves the referenced digital certificate
		/// </summary>
		/// <returns>The matching certificate or null</returns>
		public X509Certificate2 RetrieveCertificate() {
			// An empty thumbprint means nothing is referenced, so no store is opened and null is
			// returned.
			string print = Thumbprint;
			if(string.IsNullOrEmpty(print)) return null;
			// Store and Location fall back to "MY" and LocalMachine when they were never set or
			// were set to those defaults.
			X509Store store = new X509Store(Store, Location);
			store.Open(OpenFlags.ReadOnly);
			// Thumbprints are compared ignoring case, so hex in either case matches; if a store
			// holds several matching certificates, the first one found is returned.
			return store.Certificates.FirstOrDefault(certificate => print.Equals(certificate.Thumbprint, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Values go through the property setters, so defaults and strings are normalised exactly
		/// as on direct assignment.
		/// </summary>
		public override void ReadJsonProperty(JsonReader reader, string member) {
			switch(member) {
				case "subjectAltName": SubjectAltName = reader.ReadString(); return;
				case "issuer": Issuer = reader.ReadString(); return;
				case "notAfter": NotAfter = reader.ReadTimestamp(); return;
				case "thumbprint": Thumbprint = reader.ReadString(); return;
				case "location": Location = reader.ReadEnum<StoreLocation>(); return;
				case "store": Store = reader.ReadString(); return;
				default: base.ReadJsonProperty(reader, member); return;
			}
		}

		/// <summary>
		/// The backing fields are written rather than the properties, so unset or default values
		/// are written as null instead of "MY", LocalMachine or empty strings.
		/// </summary>
		public override void WriteJsonFields(JsonWriter writer) {
			base.WriteJsonFields(writer);
			writer.Write("subjectAltName", subjectAltName);
			writer.Write("issuer", issuer);
			writer.WriteTimestamp("notAfter", NotAfter);
			writer.Write("thumbprint", thumbprint);
			// The nullable field is null, and so left out, when the location is the default
			// LocalMachine.
			writer.Write("location", storeLocation);
			writer.Write("store", store);
		}
	}
}
