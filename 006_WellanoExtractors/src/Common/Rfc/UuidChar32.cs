/*
 * Adds a 32-character CHAR parameter and reads or writes it as a GUID written as 32 hex digits
 * with no hyphens.
 */
using ERPConnect;
using System;

namespace Wellano.Extractors.Common.Rfc;

public sealed class UuidChar32 : RfcParameter<string>
{
    private const RFCTYPE RfcType = RFCTYPE.CHAR;
    private const int UnicodeLength = 32 * 2;

    public UuidChar32(in RFCParameterCollection parameters, in string name) : base(parameters.Add(name, RfcType, UnicodeLength)) { }

    private const string GuidFormat = "N";

    public Guid? MaybeGuid
    {
        get
        {
            string value = Value;
            // An empty value means no GUID; any other text that is not exactly 32 hex digits makes
            // ParseExact throw FormatException.
            return !string.IsNullOrEmpty(value)
                 ? Guid.ParseExact(value, GuidFormat)
                 : null;
        }

        set
        {
            // Written in upper case; null stores an empty string.
            Value = value?.ToString(GuidFormat).ToUpperInvariant() ?? string.Empty;
        }
    }
}
