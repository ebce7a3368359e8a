/*
 * Records a sort key for table extraction as a table name, a field name and a sort direction, with
 * a JSON form that uses snake_case keys. It keeps names rather than object references, so a copy
 * needs no rebinding to another definition.
 */
using System;
using Wellano.Extractors.Common;
using Wellano.Json;

namespace Wellano.Extractors.Table
{
    public sealed class OrderByField : JsonSerializableObject, IDeepCopyable
    {
        public string TableName { get; private set; }
        public string FieldName { get; private set; }

        public Order Order { get; private set; }

        /// <summary>
        /// Used by ObjectCopyDeep, which fills the private setters through an object initializer.
        /// </summary>
        private OrderByField()
        {
        }

        /// <summary>
        /// The names are copied once here, so renaming the field or its table later does not change
        /// this key.
        /// </summary>
        public OrderByField(TableField tableField, Order order)
        {
            if (tableField == null)
                throw new ArgumentNullException(nameof(tableField));

            TableName = tableField.Table.Name;
            FieldName = tableField.Name;
            Order = order;
        }

        /// <summary>
        /// Copying the two strings and the enum value gives an independent object, since none of
        /// them can be changed through the copy.
        /// </summary>
        public object ObjectCopyDeep()
        {
            return new OrderByField
            {
                TableName = TableName,
                FieldName = FieldName,
                Order = Order
            };
        }

        public override void ReadJsonProperty(JsonReader reader, string member)
        {
            switch (member)
            {
                case "table_name":
                    TableName = reader.ReadString();
                    break;
                case "field_name":
                    FieldName = reader.ReadString();
                    break;
                case "order":
                    Order = reader.ReadEnum<Order>();
                    break;
                default:
                    base.ReadJsonProperty(reader, member);
                    break;
            }
        }

        public override void WriteJsonFields(JsonWriter writer)
        {
            base.WriteJsonFields(writer);
            writer.Write("table_name", TableName);
            writer.Write("field_name", FieldName);
            writer.Write("order", Order);
        }
    }
}
