/*
 * Holds the fields of a license and reads and writes them as JSON under fixed lower-case member
 * names. Separate Check methods each throw a ProductLicenseException on failure and return
 * normally otherwise. Callers pick which checks to run and in what order, and the checks share no
 * state beyond the properties. Reading sets only the members present in the JSON, so absent
 * members keep their defaults, and unknown members are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wellano.Json;
using Wellano.SyntacticSugar;

namespace Wellano.Licensing {
    /// <summary>
    /// A license file. Null Components or Destinations grant all of them. The signature can't be
    /// verified here, since no public key ships with this code, so CheckSignature always refuses.
    /// </summary>
    public sealed class ProductLicense : JsonSerializableObject {
        public LicenseProduct Product { get; set; }
        public LicenseKind Kind { get; set; }
        public string SerialNumber { get; set; }
        public string Licensee { get; set; }
        public string Server { get; set; }
        public string ClusterID { get; set; }
        public DateTime ExpirationDate { get; set; }
        public uint Sources { get; set; }
        public uint Extractions { get; set; }
        public IList<LicenseComponent> Components { get; set; }
        public IList<LicenseDestination> Destinations { get; set; }
        public string Signature { get; set; }

        public void CheckProductAndKind(LicenseProduct expectedProduct, params LicenseKind[] expectedKinds) {
            // Order matters: both missing is reported before either single miss, and a missing
            // value before any mismatch, so a license with Product None never reports
            // UnexpectedProduct.
            if (Product == LicenseProduct.None && Kind == LicenseKind.None) throw ProductLicenseException.ProductAndKindNotSpecified(this);
            if (Product == LicenseProduct.None) throw ProductLicenseException.ProductNotSpecified(this);
            if (Kind == LicenseKind.None) throw ProductLicenseException.KindNotSpecified(this);
            if (Product != expectedProduct) throw ProductLicenseException.UnexpectedProduct(this);
            // If no expectedKinds are passed, params gives an empty array, so every kind is
            // refused.
            if (!expectedKinds.Contains(Kind)) throw ProductLicenseException.UnexpectedKind(this, expectedKinds);
        }

        public void CheckSerialNumber(IEnumerable<string> inactiveSerialNumbers) {
            // A blank serial number fails here, before the inactive list is consulted.
            if (SerialNumber.IsNullOrWhiteSpace()) throw ProductLicenseException.NoSerialNumber();
            // Matching is ordinal and ignores case, so "ab-1" in the list deactivates a license
            // numbered "AB-1".
            if (inactiveSerialNumbers.Contains(SerialNumber, StringComparer.OrdinalIgnoreCase)) throw ProductLicenseException.SerialNumberInactive(this);
        }

        public void CheckExpirationDate() {
            // ToUniversalTime treats a date of Unspecified kind as local time, so such a date is
            // shifted by the local offset; because the test is strict, the license still passes at
            // the exact instant of expiry.
            if (ExpirationDate.ToUniversalTime() < DateTime.UtcNow) throw ProductLicenseException.Expired(this);
        }

        public void CheckSignature() {
            if (Signature.IsNullOrWhiteSpace()) throw ProductLicenseException.NoSignature(this);
            // Every non-blank signature reaches this throw, so the method never returns normally;
            // the blank case only selects a different exception.
            throw ProductLicenseException.SignatureCouldNotBeVerified(this);
        }

        public override void ReadJsonProperty(JsonReader reader, string member) {
            switch (member) {
                case "product": Product = reader.ReadEnum<LicenseProduct>(); break;
                case "kind": Kind = reader.ReadEnum<LicenseKind>(); break;
                case "serialNumber": SerialNumber = reader.ReadString(); break;
                case "licensee": Licensee = reader.ReadString(); break;
                case "server": Server = reader.ReadString(); break;
                case "clusterID": ClusterID = reader.ReadString(); break;
                case "expirationDate": ExpirationDate = reader.ReadTimestamp(); break;
                case "sources": Sources = (uint)reader.ReadNumber(); break;
                case "extractions": Extractions = (uint)reader.ReadNumber(); break;
                case "components": Components = ReadEnums<LicenseComponent>(reader); break;
                case "destinations": Destinations = ReadEnums<LicenseDestination>(reader); break;
                case "signature": Signature = reader.ReadString(); break;
                default: reader.Skip(); break;
            }
        }

        /// <summary>
        /// If ReadArray returns false, the collected list is dropped and null is stored, which by
        /// the class rule grants all components or destinations.
        /// </summary>
        private static List<T> ReadEnums<T>(JsonReader reader) where T : struct, Enum {
            var list = new List<T>();
            return reader.ReadArray(r => {
                list.Add(r.ReadEnum<T>());
                return true;
            }) ? list : null;
        }

        public override void WriteJsonFields(JsonWriter writer) {
            writer.Write("product", Product);
            writer.Write("kind", Kind);
            writer.Write("serialNumber", SerialNumber);
            writer.Write("licensee", Licensee);
            writer.Write("server", Server);
            writer.Write("clusterID", ClusterID);
            writer.WriteTimestamp("expirationDate", ExpirationDate);
            writer.Write("sources", Sources);
            writer.Write("extractions", Extractions);
            // A null list goes out as null through the null-conditional, keeping the grant-all
            // meaning; entries are written by enum name.
            writer.Write("components", Components?.Select(c => c.ToString()));
            writer.Write("destinations", Destinations?.Select(d => d.ToString()));
            writer.Write("signature", Signature);
        }
    }
}
