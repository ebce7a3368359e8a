/*
 * Holds general server settings (port, log retention, which transports and authentication kinds
 * are allowed, and a certificate) and maps them to and from JSON members. Each optional setting
 * keeps a nullable backing field that stays null while the value equals its default. The public
 * getter turns null back into that default. Writing emits the backing fields themselves, not the
 * getters, so defaults reach the writer as null. Members this class does not recognise are passed
 * on to the base class.
 */
using Wellano.Json;
using Wellano.Security;

namespace Wellano.Rpc
{
    public abstract class ConfigGeneralSettingsBase : JsonSerializableObject
    {
        public const int LogAgeDefault = 30;

        protected ConfigGeneralSettingsBase(in int defaultPort)
        {
            Port = defaultPort;
        }

        public int Port { get; set; }

        private int? logMaxAge;
        public int LogMaxAge
        {
            get => logMaxAge ?? LogAgeDefault;
            // Zero, negative values and the default are all stored as null. For example, setting 0
            // or 30 makes the getter return 30, while setting 45 returns 45.
            set => logMaxAge = value <= 0 || value == LogAgeDefault ? null : value;
        }

        private bool? unencryptedAllowed;
        public bool UnencryptedAllowed
        {
            get => unencryptedAllowed ?? true;
            // The default is true, so only false is stored and true clears the field back to null.
            set => unencryptedAllowed = !value ? false : null;
        }

        private bool? kerberosWindowsAllowed;
        public bool KerberosWindowsAllowed
        {
            get => kerberosWindowsAllowed ?? true;
            set => kerberosWindowsAllowed = !value ? false : null;
        }

        private bool? kerberosCustomAllowed;
        public bool KerberosCustomAllowed
        {
            get => kerberosCustomAllowed == true;
            // The default is false, so only true is stored and false clears the field to null.
            set => kerberosCustomAllowed = !value ? null : true;
        }

        private bool? tlsCustomAllowed;
        public bool TlsCustomAllowed
        {
            get => tlsCustomAllowed == true;
            set => tlsCustomAllowed = !value ? null : true;
        }

        public CertificateInfo CertificateInfo { get; set; }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                // Both keys set the same port, so whichever one appears later in the input wins.
                case "port":
                case "insecurePort":
                    Port = reader.ReadInt32();
                    break;

                case "logMaxAge":
                    LogMaxAge = reader.ReadInt32();
                    break;

                case "unencryptedAllowed":
                    UnencryptedAllowed = reader.ReadBoolean();
                    break;

                case "kerberosWindowsAllowed":
                    KerberosWindowsAllowed = reader.ReadBoolean();
                    break;

                case "kerberosCustomAllowed":
                    KerberosCustomAllowed = reader.ReadBoolean();
                    break;

                case "tlsCustomAllowed":
                    TlsCustomAllowed = reader.ReadBoolean();
                    break;

                case "certificate":
                    // An existing certificate object is reused and filled in place, and a new one
                    // is created only when none is set yet.
                    CertificateInfo ??= new CertificateInfo();
                    CertificateInfo.ReadJson(reader);
                    break;

                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);

            // Reading takes the port from "insecurePort", so "securePort" is not read back by this
            // method.
            writer.Write("insecurePort", Port);
            writer.Write("securePort", Port);

            writer.Write("logMaxAge", logMaxAge);
            writer.Write("unencryptedAllowed", unencryptedAllowed);
            writer.Write("kerberosWindowsAllowed", kerberosWindowsAllowed);
            writer.Write("kerberosCustomAllowed", kerberosCustomAllowed);
            writer.Write("tlsCustomAllowed", tlsCustomAllowed);

            // The certificate is written only when it has a non-empty thumbprint, so a certificate
            // without one is not saved.
            if (!string.IsNullOrEmpty(CertificateInfo?.Thumbprint))
            {
                writer.Write("certificate", CertificateInfo);
            }
        }
    }
}
