/*
 * Named catalog item with a description that sorts by name, deep-copies itself and round-trips
 * through JSON via the JsonSerializableObject read and write hooks. Both properties send every
 * assignment, including values read from JSON, through StringHelper, so stored values are whatever
 * those helpers return.
 */
using System;
using Wellano.Common;
using Wellano.Json;

namespace Wellano.Extractors.Common
{
    public class CatalogEntry : JsonSerializableObject, IComparable<CatalogEntry>, IDeepCopyable
    {
        private string name;
        private string description;

        public CatalogEntry()
        {
        }

        /// <summary>
        /// Only name is null-checked; description may be null and still passes through the
        /// Description setter.
        /// </summary>
        public CatalogEntry(string name, string description)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            Description = description;
        }

        /// <summary>
        /// Copies the backing fields directly, skipping the setters, so values already normalized
        /// in the source are not passed through StringHelper again.
        /// </summary>
        protected CatalogEntry(CatalogEntry copyFrom)
        {
            if (copyFrom == null)
            {
                throw new ArgumentNullException(nameof(copyFrom));
            }
            description = copyFrom.description;
            name = copyFrom.name;
        }

        public string Name
        {
            get { return name; }
            set { name = StringHelper.ToUpperTrimNull(value); }
        }

        public string Description
        {
            get { return description; }
            set { description = StringHelper.TrimNull(value); }
        }

        /// <summary>
        /// A null other sorts first because this returns 1. Otherwise names are compared ordinally,
        /// using exactly the text the Name setter stored.
        /// </summary>
        public int CompareTo(CatalogEntry other)
        {
            if (other == null)
            {
                return 1;
            }
            return string.CompareOrdinal(name, other.Name);
        }

        public virtual object ObjectCopyDeep() => new CatalogEntry(this);

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "name":
                    Name = reader.ReadString();
                    break;
                case "description":
                    Description = reader.ReadString();
                    break;
                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            writer.Write("name", name);
            writer.Write("description", description);
        }
    }
}
