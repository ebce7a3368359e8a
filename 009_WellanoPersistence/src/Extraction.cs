/*
 * Describes an extraction job and persists it through the JSON reader and writer overrides. It
 * holds the job's type, source and destination paths, keywords, cache and preview flags, and
 * creation and last-change access records. As in AccessInfo, most settings sit in nullable fields
 * where null means the default, so the properties supply the fallback and the writer emits the raw
 * field. UpdateAccess decides whether an access is the creation or a later change by checking
 * whether Created still has the default timestamp.
 */
using System;
using System.Collections.Generic;
using Wellano.Common;
using Wellano.Json;
using Wellano.Persistence.Core;

namespace Wellano.Persistence
{
    public class Extraction : JsonSerializableObject, IHasPaths, IHasName, IHasAccessInfo, INotFound
    {
        private ExtractionType? type;
        private ValidPath? source;
        private ValidPath? destination;

        private AccessInfo? lastChange;

        private bool? cacheEnabled;

        private bool? isPreview;

        private bool? requiresSapCredentials;

        public string Name { get; set; } = string.Empty;

        public IEnumerable<string> PathsIter { get; set; } = Array.Empty<string>();

        public IList<string> Keywords { get; private set; } = new List<string>();

        public Extraction()
        {
            Created = new AccessInfo();
        }

        /// <summary>
        /// Copies the job settings but starts with fresh, default access records. Keywords gets its
        /// own list, while PathsIter and the paths share references with the object copied from.
        /// </summary>
        public Extraction(Extraction copyFrom)
        {
            Created = new AccessInfo();

            type = copyFrom.type;
            source = copyFrom.source;
            destination = copyFrom.destination;

            if (copyFrom.Keywords is not null)
            {
                Keywords = new List<string>(copyFrom.Keywords);
            }

            cacheEnabled = copyFrom.cacheEnabled;
            isPreview = copyFrom.isPreview;
            requiresSapCredentials = copyFrom.requiresSapCredentials;
            Name = copyFrom.Name;
            PathsIter = copyFrom.PathsIter;
        }

        public ExtractionType Type
        {
            get => type ?? default;
            set => type = value != default ? value : null;
        }

        public ValidPath Source
        {
            // Returns null if no source was ever set or read, despite the non-nullable type.
            get => source!;
            set => source = value;
        }

        public ValidPath Destination
        {
            get => destination ?? ValidPath.FromRawName(@"http-csv");
            set => destination = value;
        }

        public AccessInfo Created { get; set; }

        public AccessInfo LastChange
        {
            get => lastChange ?? Created;
            set => lastChange = value;
        }

        /// <summary>
        /// Stored inverted: null means enabled and only false is kept, so a default object writes
        /// cacheEnabled as null.
        /// </summary>
        public bool CacheEnabled
        {
            get => !cacheEnabled.HasValue;
            set
            {
                cacheEnabled = value ? null : (bool?)false;
            }
        }

        public bool IsPreview
        {
            // Null means false, and only true is kept.
            get => isPreview.HasValue;
            set
            {
                isPreview = !value ? null : (bool?)true;
            }
        }

        /// <summary>
        /// Example: on a new Extraction, Created has the epoch timestamp, so the first call
        /// replaces Created with the given values. From then on, each call overwrites lastChange,
        /// creating it on first use. The chosen record is changed in place, so an AccessInfo
        /// assigned to LastChange is itself updated.
        /// </summary>
        public void UpdateAccess(DateTime dt, string user, string machine)
        {
            AccessInfo accessInfo;

            if (Created.Timestamp == AccessInfo.DefaultTimestamp)
            {
                Created = new AccessInfo();
                accessInfo = Created;
            }
            else
            {
                lastChange ??= new AccessInfo();
                accessInfo = lastChange;
            }

            accessInfo.Timestamp = dt;
            accessInfo.User = user;
            accessInfo.Machine = machine;
        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case @"cacheEnabled":
                    CacheEnabled = reader.ReadBoolean();
                    break;
                case @"created":
                    Created = reader.ReadObject<AccessInfo>();
                    break;
                case @"destination":
                    Destination = ValidPath.FromRawName(reader.ReadString());
                    break;
                case @"keywords":
                    Keywords = reader.ReadStrings();
                    break;
                case @"lastChange":
                    LastChange = reader.ReadObject<AccessInfo>();
                    break;
                case @"source":
                    Source = ValidPath.FromRawName(reader.ReadString());
                    break;
                case @"type":
                    Type = reader.ReadEnum<ExtractionType>();
                    break;
                case @"columnEncryptionEnabled":
                    break;
                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);

            writer.Write(@"cacheEnabled", cacheEnabled);
            writer.Write(@"created", Created);
            // Writing the fields rather than the properties leaves the http-csv fallback, and the
            // Created fallback of LastChange, out of the stored data.
            writer.Write(@"destination", destination?.ItemName);
            writer.Write(@"keywords", Keywords);
            writer.Write(@"lastChange", lastChange);
            writer.Write(@"source", source?.ItemName);
            writer.Write(@"type", type);
            writer.Write(@"requiresSapCredentials", requiresSapCredentials);
        }

        public static Error.NotFoundException NotFound(Exception? inner) => Error.NotFoundException.ExtractionNotFound(inner);
    }
}
