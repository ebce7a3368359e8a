/*
 * Holds the metadata stored with each connection: its connection type, and access records for when
 * it was created and last changed. These are read from and written to JSON under three keys.
 * UpdateAccess fills Created on its first call and LastChange on later calls. Until LastChange is
 * set, its getter returns Created. NotFound supplies the exception used when this metadata is
 * missing.
 */
using System.Diagnostics.CodeAnalysis;
using Wellano.Extractors.Common;
using Wellano.Json;
using Wellano.Persistence;
using Wellano.Persistence.Error;

namespace Wellano.Connections
{
    /// <summary>
    /// Additional metadata for <see cref="IConnectionDefinition"/>s that are stored as XTRACTSERVER%
    /// connections.
    /// </summary>
    public class ConnectionGeneral : JsonSerializableObject, IHasAccessInfo, INotFound
    {

        #region Properties and Fields

        // JSON keys
        private const string JsonKeyCreated        = "created";
        private const string JsonKeyLastChange     = "lastChange";
        private const string JsonKeyConnectionType = "connectionType";

        /// <summary>
        /// Stays null until ConnectionType is assigned or read from JSON. WriteJsonFields passes
        /// this field, not the property, to the writer, so an unset type goes out as null rather
        /// than as the enum default.
        /// </summary>
        private ConnectionType? connectionType;

        /// <summary>
        /// The type of connection.
        /// </summary>
        public ConnectionType ConnectionType
        {
            // An unset type reads as the enum default, and LoadAsync in the persistence class uses
            // that value to pick a definition kind.
            get => this.connectionType ?? default;
            set => this.connectionType = value != default ? value : default;
        }

        /// <inheritdoc/>
        public AccessInfo Created { get; set; }

        /// <summary>
        /// Null until explicitly set, which is what lets the getter below fall back to Created.
        /// </summary>
        private AccessInfo lastChange;

        /// <inheritdoc/>
        public AccessInfo LastChange
        {
            // Before any change is recorded, the creation record also serves as the last change.
            // WriteJsonFields therefore writes Created's values under lastChange, and reading them
            // back stores them as an explicit lastChange.
            get => this.lastChange ?? this.Created;
            set => this.lastChange = value;
        }

        /// <inheritdoc/>
        public void UpdateAccess(DateTime dt, string user, string machine)
        {
            AccessInfo access;

            // Example: on a fresh object, a call at t1 fills Created with t1 and LastChange still
            // returns it. A later call at t2 creates lastChange with t2 and leaves Created at t1.
            if (this.Created == null)
            {
                this.Created = new AccessInfo();
                access = this.Created;
            }
            else
            {
                // The existing record is reused and overwritten in place, so only the latest
                // change is kept.
                this.lastChange ??= new AccessInfo();
                access = this.lastChange;
            }

            access.Timestamp = dt;
            access.User      = user;
            access.Machine   = machine;
        }

        #endregion

        #region JSON serialization

        /// <inheritdoc/>
        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case JsonKeyCreated:
                    this.Created = reader.ReadObject<AccessInfo>();
                    break;
                case JsonKeyLastChange:
                    this.LastChange = reader.ReadObject<AccessInfo>();
                    break;
                case JsonKeyConnectionType:
                    this.ConnectionType = reader.ReadEnum<ConnectionType>();
                    break;
                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        /// <inheritdoc/>
        public override void WriteJsonFields(JsonWriter writer)
        {
            // The base fields are written first, then the three keys of this class.
            base.WriteJsonFields(writer);
            writer.Write(JsonKeyCreated,        this.Created);
            writer.Write(JsonKeyLastChange,     this.LastChange);
            writer.Write(JsonKeyConnectionType, this.connectionType);
        }

        /// <inheritdoc cref="INotFound.NotFound"/>
        public static NotFoundException NotFound(Exception inner)
        {
            return NotFoundException.ConnectionNotFound(inner);
        }

        #endregion

    }
}
