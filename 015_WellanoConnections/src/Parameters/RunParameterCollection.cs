/*
 * Groups the run parameters that textual arguments can override, with preset sets for an
 * extraction and for a connection's logon language. Override walks the parameters in order, looks
 * each one up by name in the arguments, lets it parse the text, and on success copies the result
 * onto the target object's property. AddVariable and AddCustomParameter add free-text parameters
 * for '@'-prefixed variables.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Wellano.Logging;
using Wellano.Persistence;

namespace Wellano.Connections.Parameters;

public sealed class RunParameterCollection : Collection<IRunParameter>
{
    private const string LogSource = "RunParameter";

    public RunParameterCollection()
    {
        // nothing
    }

    /// <summary>
    /// The source and destination lists carry the selectable names; a missing extraction source
    /// defaults to an empty string.
    /// </summary>
    public RunParameterCollection(Extraction extraction, IEnumerable<string> sources, IEnumerable<string> destinations)
        : base(new IRunParameter[]
        {
            new RunParameterFlag("preview", "Enable/disable preview mode", "IsPreview", extraction.IsPreview),
            new RunParameterList("source", "Sets the name of the source", "sources", extraction.Source?.ItemName ?? string.Empty, sources),
            new RunParameterList("destination", "Sets the name of the destination", "Destination", extraction.Destination.ItemName, destinations)
        })
    {
        // nothing
    }

    public RunParameterCollection(Extraction extraction)
        : base(new IRunParameter[]
        {
            new RunParameterFlag("preview", "Enable/disable preview mode", "IsPreview", extraction.IsPreview),
            new RunParameterText("source", "Sets the name of the source", "Source", extraction.Source?.ItemName ?? string.Empty),
            new RunParameterText("destination", "Sets the name of the destination", "Destination", extraction.Destination.ItemName)
        })
    {
        // nothing
    }

    public RunParameterCollection(Extractors.Common.R3ConnectionDefinition source)
        : base(new IRunParameter[]
        {
            new RunParameterText("lang", "Logon Language", "Language", source.Language)
        })
    {
    }

    public void Override(NameValueCollection arguments, object instance, Logging.ILog logger)
    {
        // With no arguments there is nothing to override, so the method returns before the logger
        // is used.
        if (arguments.Count == 0)
        {
            return;
        }

        foreach (var parameter in this)
        {
            var value = arguments[parameter.Name];

            // Parameters absent from the arguments keep their current value.
            if (value == null)
            {
                continue;
            }

            if (parameter.TryParse(value))
            {
                // With a null instance only the parameter's own Value changes.
                if (instance != null)
                {
                    parameter.OverrideProperty(instance);
                }
                logger.Log(LogSource, LogLevel.Debug, "Parameter '{0}' overriden (new value: '{1}')", parameter.Name, parameter.Value);
            }
            else
            {
                // A failed parse leaves the parameter's previous value in place.
                logger.Log(LogSource, LogLevel.Debug, "Override for parameter '{0}' ignored (invalid value: '{1}')", parameter.Name, value);
            }
        }
    }

    public void AddVariable(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        // Only '@'-prefixed text adds a parameter, named without the '@': "@plant" adds "plant",
        // while "plant" adds nothing.
        if (value.StartsWith("@"))
        {
            var variableName = value;
            this.AddCustomParameter(variableName[1..]);
        }
    }

    public void AddCustomParameter(string variableName)
    {
        // Custom parameters have an empty description and default, and no property name to
        // override.
        Add(new RunParameterText(variableName, string.Empty, null, string.Empty));
    }
}
