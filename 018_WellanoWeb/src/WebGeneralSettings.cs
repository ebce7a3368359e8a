/*
 * Web server settings kept as one JSON object: listening ports, CORS origins, an optional server
 * authentication mode and a log age. GetAsync and GetOrCreateAsync build a model and pass it to a
 * single-object JSON store to fill, while ReadJsonProperty and WriteJsonFields map JSON members
 * onto the fields. A port counts as unset while it is zero, and its getter throws in that state.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Json;
using Wellano.Logging;
using Wellano.Persistence.Stores;

namespace Wellano.Web
{
    public class WebGeneralSettings : JsonSerializableObject
    {
        public const Int32 LogAgeDefault = 30;

        private ushort insecurePort;
        private ushort securePort;
        private int? logMaxAge;

        /// <summary>
        /// Starts as a single "*" entry; a "corsUrls" member in the JSON replaces the whole list.
        /// </summary>
        public IList<String> CorsUrls { get; set; } = new List<String> { "*" };

        public WebGeneralSettings() { }

        public WebGeneralSettings(ushort defaultInsecurePort, ushort defaultSecurePort)
        {
            this.InsecurePort = defaultInsecurePort;
            this.SecurePort = defaultSecurePort;
        }

        public int LogMaxAge
        {
            get => this.logMaxAge ?? LogAgeDefault;
            // Non-positive values and the default itself both store null, so only a non-default
            // age is kept: setting 0 or 30 reads back 30, and setting 45 reads back 45.
            set => this.logMaxAge = (value > 0 && value != LogAgeDefault) ? value : default(int?);
        }

        public ushort InsecurePort
        {
            // Zero marks an unset port, for example after the parameterless constructor, so
            // reading it throws instead of returning 0.
            get => this.insecurePort <= 0 ? throw new InvalidOperationException("port not set.") : this.insecurePort;
            set => this.insecurePort = value < 1 ? throw new ArgumentOutOfRangeException(nameof(value)) : value;
        }

        public ushort SecurePort
        {
            get => this.securePort <= 0 ? throw new InvalidOperationException("port not set.") : this.securePort;
            set => this.securePort = value < 1 ? throw new ArgumentOutOfRangeException(nameof(value)) : value;
        }

        public ServerAuthentication ServerAuthentication { get; set; }

        public static async Task<WebGeneralSettings> GetAsync(ILog logger, String webGeneralPath, CancellationToken cancellationToken)
        {
            var store = new SingleJsonStore<WebGeneralSettings>(ref logger, ref webGeneralPath);

            var model = new WebGeneralSettings();

            await store.GetAsync(model, cancellationToken);

            return model;
        }

        public static async Task<WebGeneralSettings> GetOrCreateAsync(ILog logger, String webGeneralPath, ushort defaultInsecurePort, ushort defaultSecurePort, CancellationToken cancellationToken)
        {
            var store = new SingleJsonStore<WebGeneralSettings>(ref logger, ref webGeneralPath);

            // Unlike GetAsync, the model starts with the given ports, so any port the store does
            // not overwrite keeps these values.
            var model = new WebGeneralSettings(defaultInsecurePort, defaultSecurePort);

            await store.GetOrCreateAsync(model, cancellationToken);

            return model;
        }

        public override void ReadJsonProperty(JsonReader reader, String member)
        {
            switch (member)
            {
                // Ports are assigned to the fields directly, skipping the setter's range check, so
                // a stored 0 loads without error and only fails later when the port is read.
                case "insecurePort": this.insecurePort = reader.ReadUInt16(); break;
                case "securePort": this.securePort = reader.ReadUInt16(); break;
                // Enum.Parse matches the stored name case-sensitively and throws on a name that is
                // not a ServerAuthentication member.
                case "serverAuthentication": this.ServerAuthentication = Enum.Parse<ServerAuthentication>(reader.ReadString()); break;
                case "corsUrls": this.CorsUrls = reader.ReadStrings(); break;
                default: base.ReadJsonProperty(reader, member); break;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            if (writer == null)
                throw new ArgumentNullException(nameof(writer));

            // Fields are written rather than properties, so an unset port serialises as 0 instead
            // of throwing; the authentication mode is left out when it holds the enum's default
            // value.
            writer.Write("insecurePort", this.insecurePort);
            writer.Write("securePort", this.securePort);
            if(this.ServerAuthentication != default)
                writer.Write("serverAuthentication", this.ServerAuthentication);
            writer.Write("corsUrls", this.CorsUrls);
        }
    }
}
