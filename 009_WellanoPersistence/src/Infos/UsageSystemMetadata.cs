/*
 * Stores a last-update time and two lists of log paths, FilesForUploadRetry and UnfinishedRuns, as
 * JSON. Reading switches on the property name and hands unknown names to the base class. For each
 * array element, it rebuilds a ValidLogPath from the element's string segments. Writing emits the
 * base fields first, then the three properties.
 */
using Wellano.Json;
using Wellano.Persistence.Core;
using Wellano.SyntacticSugar;

using System;
using System.Collections.Generic;

namespace Wellano.Persistence.Infos
{
    public class UsageSystemMetadata : JsonSerializableObject
    {
        public DateTime? LastUpdate { get; set; }

        /// <summary>
        /// Starts non-null so reading can append to it; entries read from JSON are added after
        /// whatever the list already holds.
        /// </summary>
        public List<ValidLogPath> FilesForUploadRetry { get; set; } = new List<ValidLogPath>();

        public List<ValidLogPath> UnfinishedRuns { get; set; } = new List<ValidLogPath>();

        public UsageSystemMetadata() : base()
        {
        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case nameof(LastUpdate):
                    LastUpdate = reader.ReadString().AsUtcFromUtc();
                    break;
                case nameof(FilesForUploadRetry):
                    reader.ReadArray(r =>
                    {
                        // Each element is an array of path segments. Returning false reports a
                        // failed element, and any exception while reading the segments or building
                        // the path becomes false instead of escaping.
                        try
                        {
                            var parts = new List<string>();

                            var foo = r.ReadStrings(value => parts.Add(value));
                            // When the segments cannot be read, no path is added, so a partly read
                            // element never reaches the list.
                            if (foo == false) return foo;
                            FilesForUploadRetry.Add(ValidLogPath.FromRawSegments([.. parts]));

                            return foo;
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    });
                    break;
                case nameof(UnfinishedRuns):
                    reader.ReadArray(r =>
                    {
                        try
                        {
                            var parts = new List<string>();

                            var foo = r.ReadStrings(value => parts.Add(value));
                            if (foo == false) return foo;
                            UnfinishedRuns.Add(ValidLogPath.FromRawSegments([.. parts]));

                            return foo;
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    });
                    break;
                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);

            // LastUpdate is null-propagated, so a missing timestamp passes null to Write instead
            // of throwing.
            writer.Write(nameof(LastUpdate), LastUpdate?.AsPersistenceUtcString());
            writer.Write(nameof(FilesForUploadRetry), FilesForUploadRetry);
            writer.Write(nameof(UnfinishedRuns), UnfinishedRuns);
        }
    }
}
