/*
 * Describes a list-typed runtime parameter whose element shape is given by at most one template at
 * a time: a scalar type, a record, or a nested list. Each template setter links a non-null
 * template's Parent back to this list and clears the other two slots, so assigning one template
 * replaces whichever was set before. Assigning null clears only that slot. TypeDescription checks
 * the templates in list, record, scalar order to build a display label, and ReadJson and WriteJson
 * round-trip the same three optional members by property name.
 */
using System;
using System.Diagnostics;
using Wellano.Json;

namespace Wellano.Extractors.Common;

[DebuggerDisplay("Name {Name}")]
public sealed partial class ListRuntimeParameter : RuntimeParameter
{
    private ScalarRuntimeParameter? scalarTemplate;

    public ScalarRuntimeParameter? ScalarTemplate
    {
        get => scalarTemplate;
        set
        {
            scalarTemplate = value;
            if (scalarTemplate != null)
            {
                scalarTemplate.Parent = this;
                recordTemplate = null;
                listTemplate = null;
            }
        }
    }

    private RecordRuntimeParameter? recordTemplate;
    public RecordRuntimeParameter? RecordTemplate
    {
        get => recordTemplate;
        set
        {
            // Rejects a record that is this list itself or one of its ancestors, and does so
            // before any field changes, so a failed assignment leaves the previous template in
            // place.
            ThrowOnInfiniteRecursion(value);

            recordTemplate = value;
            if (recordTemplate != null)
            {
                recordTemplate.Parent = this;
                listTemplate = null;
                scalarTemplate = null;
            }
        }
    }

    private ListRuntimeParameter? listTemplate;
    public ListRuntimeParameter? ListTemplate
    {
        get => listTemplate;
        set
        {
            // Runs the same ancestor check as the record setter, so a list cannot be the element
            // template of itself or of any list above it.
            ThrowOnInfiniteRecursion(value);

            listTemplate = value;
            if (listTemplate != null)
            {
                listTemplate.Parent = this;
                scalarTemplate = null;
                recordTemplate = null;
            }
        }
    }

    /// <summary>
    /// Maps a scalar element type to a label, for example Number gives "List (number)". Any other
    /// enum value yields an empty string.
    /// </summary>
    public static string GetTypeDescription(in RuntimeParameterType scalarTemplateType)
    {
        return scalarTemplateType switch
        {
            RuntimeParameterType.String => "List (string)",
            RuntimeParameterType.Number => "List (number)",
            RuntimeParameterType.Flag => "List (flag)",
            RuntimeParameterType.Binary => "List (binary)",
            _ => string.Empty,
        };
    }

    public override string TypeDescription
    {
        get
        {
            // Nested lists recurse. An outer list whose template is a list of strings gives "List
            // (List (string))", because the inner list reports "List (string)".
            if (listTemplate != null)
            {
                return $"List ({listTemplate.TypeDescription})";
            }
            else
            {
                if (recordTemplate != null)
                {
                    // A list of records is labelled "Table" rather than with a List label.
                    return "Table";
                }
                else
                {
                    if (scalarTemplate != null)
                    {
                        return GetTypeDescription(scalarTemplate.Type);
                    }
                    else
                    {
                        // With no template set, the description is empty.
                        return string.Empty;
                    }
                }
            }
        }
    }
    
    public ListRuntimeParameter(in string name) : this(name, string.Empty) { }
    public ListRuntimeParameter() : this(string.Empty) { }

    public override bool ReadJson(JsonReader reader)
    {
        if (reader is null)
        {
            throw new ArgumentNullException(nameof(reader));
        }

        // When the reader does not start an object, false is returned and no template is touched.
        if (!reader.ReadObjectStart())
        {
            return false;
        }

        for (var name = reader.ReadName(); name != null; name = reader.ReadName())
        {
            switch (name)
            {
                case "scalarType":
                        // Only the scalar type is stored. The template scalar has an empty name,
                        // and the setter links its Parent to this list.
                        ScalarTemplate = new ScalarRuntimeParameter { Type = reader.ReadEnum<RuntimeParameterType>() };
                        break;
                case "recordTemplate":
                        var record = new RecordRuntimeParameter { Parent = this };
                        // Parent is linked before the contents are read so it is available while
                        // the template loads.
                        if (record.ReadJson(reader))
                        {
                            // The record becomes the template only if it was read successfully.
                            // Assigning it through the property also runs the recursion check and
                            // clears the other templates.
                            RecordTemplate = record;
                        }
                        break;
                case "listTemplate":
                        // Nested list templates are read recursively through this same method.
                        var list = new ListRuntimeParameter { Parent = this };
                        if (list.ReadJson(reader))
                        {
                            ListTemplate = list;
                        }
                        break;
            }
        }

        return true;
    }

    public override void WriteJson(JsonWriter writer)
    {
        if (writer is null)
        {
            throw new ArgumentNullException(nameof(writer));
        }

        writer.WriteObjectStart();
        // All three keys are handed to the writer; when a template is absent, its value argument
        // is null.
        writer.Write("scalarType", scalarTemplate?.Type);
        writer.Write("recordTemplate", (IJsonSerializable)recordTemplate);
        writer.Write("listTemplate", listTemplate);
        writer.WriteObjectEnd();
    }
}
