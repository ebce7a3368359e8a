/*
 * Records who touched something, on which machine and when, and round-trips that record through
 * the Wellano JSON reader and writer. Each value sits in a nullable backing field that is null
 * while it equals its default. The defaults are the Unix epoch for the timestamp and empty for the
 * strings. The public properties translate between that null marker and the default in both
 * directions. JSON output and equality use the backing fields, so default and unset values behave
 * the same.
 */
using System;
using Wellano.Json;

namespace Wellano.Persistence
{
    public sealed class AccessInfo : JsonSerializableObject, IEquatable<AccessInfo>
    {
        // Use nullable as a marker for default.
        private DateTime? timestamp;
        private string? user;
        private string? machine;

        public AccessInfo()
        {
        }

        /// <summary>
        /// Builds a record for the current process. Environment.MachineName and
        /// Environment.UserName can throw; in that case the value stays empty and the record is
        /// still returned with the current UTC time.
        /// </summary>
        public static AccessInfo Default()
        {
            var machine = string.Empty;
            try
            {
                machine = Environment.MachineName;
            }
            catch
            {
            }

            var user = string.Empty;
            try
            {
                user = Environment.UserName;
            }
            catch
            {
            }

            return new AccessInfo
            {
                Machine = machine,
                User = user,
                Timestamp = DateTime.UtcNow
            };
        }

        /// <summary>
        /// Extraction.UpdateAccess compares against this value to tell a creation record that was
        /// never filled in.
        /// </summary>
        internal readonly static DateTime DefaultTimestamp = new (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        internal AccessInfo(DateTime timestamp, string user, string machine)
        {
            Timestamp = timestamp;
            User = user;
            Machine = machine;
        }

        public DateTime Timestamp
        {
            get => timestamp ?? DefaultTimestamp;
            // DateTime.Equals compares ticks only, so a local-kind value with the epoch's ticks is
            // also stored as null.
            set => timestamp = DefaultTimestamp.Equals(value) ? null : value;
        }

        public string User
        {
            get => user ?? string.Empty;
            set => user = string.IsNullOrEmpty(value) ? null : value;
        }

        public string Machine
        {
            get => machine ?? string.Empty;
            set => machine = string.IsNullOrEmpty(value) ? null : value;
        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case @"machine":
                    Machine = reader.ReadString();
                    break;
                case @"timestamp":
                    Timestamp = reader.ReadTimestamp();
                    break;
                case @"user":
                    User = reader.ReadString();
                    break;
                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);

            writer.Write(@"machine", machine);
            writer.WriteTimestamp(@"timestamp", timestamp);
            writer.Write(@"user", user);
        }

        public bool Equals(AccessInfo? other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Comparing the normalized fields means an empty string and null count as equal,
            // matching what the properties return.
            return timestamp == other.timestamp
                   && user == other.user
                   && machine == other.machine;
        }

        public override bool Equals(object? obj) => ReferenceEquals(this, obj) || obj is AccessInfo other && Equals(other);

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = timestamp.GetHashCode();
                hashCode = (hashCode * 397) ^ (user != null ? user.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (machine != null ? machine.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
