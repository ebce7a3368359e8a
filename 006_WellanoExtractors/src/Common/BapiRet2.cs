/*
 * Wraps a RETURN structure parameter with TYPE, ID and MESSAGE fields and reads them back after a
 * call. The constructor lays out the fields with offsets and widths scaled by lengthFactor. Type
 * decodes the first character of TYPE, LogLevel maps that type to a log level, and ThrowIfError
 * raises BapiReturnException carrying the message when that level is Error.
 */
using System;
using ERPConnect;
using Wellano.Logging;

namespace Wellano.Extractors.Common
{
    public readonly struct BapiRet2
    {
        private readonly RFCTableColumn columnType;
        private readonly RFCTableColumn columnId;
        private readonly RFCTableColumn columnMessage;

        public RFCParameter RfcParameter { get; }

        /// <summary>
        /// The cast runs on every field access, so reading any field fails unless ParamValue holds
        /// an RFCStructure.
        /// </summary>
        private RFCStructure RfcStructure => (RFCStructure)RfcParameter.ParamValue;

        public BapiMType Type
        {
            get
            {
                string value = (string)RfcStructure[columnType.Name];
                // The first character's code becomes the enum value; a null or empty TYPE means
                // None.
                return string.IsNullOrEmpty(value) ? BapiMType.None : (BapiMType)value[0];
            }
        }

        public string Id => (string)RfcStructure[columnId.Name];

        public string Message => (string)RfcStructure[columnMessage.Name];

        public LogLevel LogLevel
        {
            get
            {
                // Error and Abort both map to Error, which is the level ThrowIfError checks;
                // Success and None are logged as Info, and any other character throws instead of
                // falling back to a level.
                return Type switch
                {
                    BapiMType.Info => LogLevel.Info,
                    BapiMType.Error => LogLevel.Error,
                    BapiMType.Warning => LogLevel.Warning,
                    BapiMType.Success => LogLevel.Info,
                    BapiMType.Abort => LogLevel.Error,
                    BapiMType.None => LogLevel.Info,
                    var type => throw new NotImplementedException($"Cannot map {type} ({(char)(int)type}) to log level"),
                };
            }
        }

        public void ThrowIfError()
        {
            if (LogLevel == LogLevel.Error)
            {
                var message = Message;
                throw new BapiReturnException(in message);
            }
        }

        /// <summary>
        /// Chaining to the default constructor zero-initialises the struct, so every field and the
        /// RfcParameter property are assigned before the body runs.
        /// </summary>
        public BapiRet2(in int lengthFactor) : this()
        {
            columnType = new RFCTableColumn("TYPE", lengthFactor, RFCTYPE.RFCTYPE_CHAR) { Offset = 0 * lengthFactor };
            columnId = new RFCTableColumn("ID", 20 * lengthFactor, RFCTYPE.RFCTYPE_CHAR) { Offset = 1 * lengthFactor };
            columnMessage = new RFCTableColumn("MESSAGE", 220 * lengthFactor, RFCTYPE.RFCTYPE_CHAR) { Offset = 24 * lengthFactor };
            var collection = new RFCTableColumnCollection
            {
                columnType,
                columnId,
                columnMessage
            };
            collection.RowLength = 244 * lengthFactor;
            RfcParameter = new RFCParameter("RETURN", collection);
        }
    }

    internal sealed class BapiReturnException(in string message) : Exception(message);
}
