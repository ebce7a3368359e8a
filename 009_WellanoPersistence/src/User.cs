/*
 * Holds a user's locked flag and group names and reads and writes them as JSON fields, passing
 * unknown members to the base class.
 */
using System;
using System.Collections.Generic;
using Wellano.Json;
using Wellano.Persistence.Error;
using ErrorForwarding = Wellano.Persistence.Error;

namespace Wellano.Persistence
{
    public sealed class User : JsonSerializableObject, INotFound
    {
        private bool? locked;

        public bool Locked
        {
            get => locked == true;
            // Only true is kept; false is stored as null, so an unlocked user writes locked as
            // null.
            set => locked = value ? true : null;
        }

        public ICollection<string> Groups { get; set; } = new List<string>();

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case @"locked":
                    Locked = reader.ReadBoolean();
                    break;

                case @"groups":
                    // Reading groups replaces the whole collection with the list from the reader.
                    Groups = reader.ReadStrings();
                    break;

                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);

            writer.Write(@"locked", locked);
            writer.Write(@"groups", Groups);
        }

        public static ErrorForwarding.NotFoundException NotFound(Exception? inner) => ErrorForwarding.NotFoundException.UserNotFound(inner);
    }
}
