/*
 * Holds one named run parameter of type T with a default value, leaves parsing to subclasses, and
 * writes the current value onto a named property of another object by reflection. The constructor
 * resets Value to the default, so each parameter has a defined value before any TryParse call.
 */
using System;
using Wellano.Extractors.Common;

namespace Wellano.Connections.Parameters;

public abstract class RunParameterBase<T> : IRunParameter
{
    /// <summary>
    /// Name of the property on the target object that OverrideProperty writes; a null or empty name
    /// makes OverrideProperty throw.
    /// </summary>
    private readonly string propertyName;
    private readonly T defaultValue;

    protected internal RunParameterBase(string name, string description, string propertyName, T defaultValue)
    {
        this.Name = name;
        this.Description = description;
        this.propertyName = propertyName;
        this.defaultValue = defaultValue;

        ResetToDefault();
    }

    public abstract string Type { get; }

    public string Name { get; }

    public string Description { get; }

    object IRunParameter.Value => Value;

    public T Value { get; protected set; }

    public void ResetToDefault()
    {
        Value = defaultValue;
    }

    public string ReplaceVariable(string value)
    {
        return value.Replace("@" + Name, Convert.ToString(Value));
    }

    public void OverrideProperty(object instance)
    {
        if (instance == null) throw new ArgumentNullException("instance");

        if (string.IsNullOrEmpty(propertyName))
        {
            throw new InvalidOperationException("'propertyName' is null or empty.");
        }

        var property = instance.GetType()
                               .GetProperty(
                                   propertyName,
                                   System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                                   System.Reflection.BindingFlags.NonPublic);

        // A property that does not exist is not an error; the value is simply not applied.
        if (property == null)
        {
            return;
        }

        if (property.PropertyType == typeof(Persistence.Core.ValidPath) && Value is string str)
        {
            property.SetValue(instance, Persistence.Core.ValidPath.FromRawName(str), null);
        }
        else
        {
            property.SetValue(instance, Value, null);
        }
    }

    public abstract bool TryParse(string s);

    public abstract RuntimeParameter AsRuntimeParameter();
}
