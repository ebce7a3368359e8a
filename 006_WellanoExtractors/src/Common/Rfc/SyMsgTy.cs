/*
 * Adds a one-character CHAR parameter (two bytes) and reads its first character as an
 * AbapMessageType. A null or empty value gives None.
 */
using ERPConnect;

namespace Wellano.Extractors.Common.Rfc;

public sealed class SyMsgTy : RfcParameter<string>
{
    private const RFCTYPE RfcType = RFCTYPE.CHAR;
    private const int UnicodeLength = 2;

    public SyMsgTy(in RFCParameterCollection parameters, in string name) : base(parameters.Add(name, RfcType, UnicodeLength)) { }

    public AbapMessageType MessageType
    {
        get
        {
            string value = Value;
            // Casting the char turns its character code into the enum value.
            return !string.IsNullOrEmpty(value) ? (AbapMessageType)value[0] : AbapMessageType.None;
        }
    }
}
