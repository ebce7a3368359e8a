/*
 * Reads one name/value property pair from XML through SlimXmlReader and holds it as a stack-only
 * value, with a flag-style reading of the value.
 */
using ERPConnect;
using System;

namespace Wellano.Extractors.Common.Legacy;

public readonly ref struct XtractProperty
{
    public string Name { get; }
    public string Value { get; }

    /// <summary>
    /// True only for "X" in either case; null, empty or any other text gives false.
    /// </summary>
    public bool ValueAsBool => "X".Equals(Value, StringComparison.OrdinalIgnoreCase);

    private XtractProperty(string name, string value)
    {
        Name = name;
        Value = value;
    }

    public static XtractProperty ReadElements(SlimXmlReader xmlReader)
    {
        string? name = null;
        string? value = null;

        // The callback runs once per child element: PropName and PropValue are matched ignoring
        // case, and any other element is skipped so the reader moves past it.
        xmlReader.ReadElements(elementName =>
        {
            if ("PropName".Equals(elementName, StringComparison.OrdinalIgnoreCase))
            {
                name = xmlReader.ReadElementString();
            }
            else if ("PropValue".Equals(elementName, StringComparison.OrdinalIgnoreCase))
            {
                value = xmlReader.ReadElementString();
            }
            else
            {
                xmlReader.Skip();
            }
        });

        // A missing PropName or PropValue element leaves that member null.
        return new XtractProperty(name!, value!);
    }
}
