using Wellano.Common;
using Wellano.Extractors.Common;
using Wellano.Json;

namespace Wellano.Extractors.Table
{
    /// <summary>
    /// A view parameter.
    /// </summary>
    public sealed class ViewParameter : JsonSerializableObject, IHasName, IDeepCopyable
    {
        /// <summary>
        /// Name of view parameter
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Position of view parameter (defines the relative order of parameters)
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// ABAP data type  of view parameter
        /// </summary>
        public ERPConnect.AbapType AbapType { get; set; }

        /// <summary>
        /// Value of the view parameter to be used inside of a query, Value is being set by user, so the comparison can use it with [=:ParameterName] 
        /// </summary>
        public string Value { get; set; }


        /// <summary>
        /// Merge the specified parameter into this and update this.
        /// </summary>
        /// <param name="other">The parameter to merge into this.</param>
        public void Merge(ViewParameter other)
        {
            // Only Position and AbapType come from the other parameter; Name and the value set by
            // the user are kept.
            Position = other.Position;
            AbapType = other.AbapType;
        }

        /// <summary>
        /// Value is not serialized; it only lives in memory and in deep copies.
        /// </summary>
        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            writer.Write("name", Name);
            writer.Write("position", Position);
            writer.Write("abapType", AbapType);
        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "name":
                    Name = reader.ReadString();
                    break;

                case "position":
                    Position = reader.ReadInt32();
                    break;

                case "abapType":
                    AbapType = reader.ReadEnum<ERPConnect.AbapType>();
                    break;

                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }


        public object ObjectCopyDeep() => new ViewParameter()
        {
            Name = Name,
            Position = Position,
            AbapType = AbapType,
            Value = Value
        };
    }
}
