/*
 * Base for named runtime parameters that can be nested through a Parent link. FullName walks that
 * chain to build a dotted path, and TraverseToRoot visits a node and then each of its ancestors.
 * ThrowOnInfiniteRecursion lets subclasses refuse to attach a node that would create a cycle.
 * Subclasses supply the type label, the deep copy and the JSON form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Wellano.Common;
using Wellano.Json;

namespace Wellano.Extractors.Common;

[DebuggerDisplay("Name {Name}")]
public abstract class RuntimeParameter : IJsonSerializable, IHasName, IDeepCopyable
{
    public abstract string TypeDescription { get; }

    public abstract object ObjectCopyDeep();

    public bool IsExternal { get; set; }

    public RuntimeParameter? Parent { get; set; }

    public string FullName
    {
        get
        {
            if (Parent == null)
            {
                return Name;
            }
            else
            {
                // Ancestors are collected nearest first and then appended in reverse, so the root
                // comes first.
                IList<RuntimeParameter> parents = new List<RuntimeParameter>();
                RuntimeParameter parameter;
                for (parameter = this; parameter.Parent != null; parameter = parameter.Parent)
                {
                    parents.Add(parameter.Parent);
                }

                StringBuilder path = new();
                for (int i = parents.Count; i > 0; i--)
                {
                    string? name = parents[i - 1].Name;
                    // Ancestors with empty names are skipped. For example, record Root > unnamed
                    // list > record Item > scalar Qty collects [Item, "", Root], appends Root then
                    // Item, and gives "Root.Item.Qty".
                    if (!string.IsNullOrEmpty(name))
                    {
                        if (path.Length > 0)
                        {
                            path.Append('.');
                        }
                        path.Append(name);
                    }
                }

                if (path.Length > 0)
                {
                    path.Append('.');
                }
                // This node's own name is appended unconditionally.
                path.Append(Name);

                return path.ToString();
            }
        }
    }

    public string Name { get; set; } = string.Empty;

    public string Description { get; } = string.Empty;

    protected RuntimeParameter() { }

    protected RuntimeParameter(in string name, in string description)
    {
        this.Name = name;
        this.Description = description;
    }

    public void TraverseToRoot(Action<RuntimeParameter> nodeAction)
    {
        nodeAction(this);
        // Recursion ends at the root, whose Parent is null.
        Parent?.TraverseToRoot(nodeAction);
    }

    protected void ThrowOnInfiniteRecursion(RuntimeParameter other)
    {
        if (other is null)
        {
            return;
        }

        // Reference comparison: attaching a node to itself is a direct cycle.
        if (this == other)
        {
            throw new ArgumentException("Adding parameter results in infinite recursion");
        }

        // Walks every ancestor of this node. If the node to attach is already above this one,
        // attaching it below would close a loop.
        for (RuntimeParameter parent = this; parent.Parent is not null; parent = parent.Parent)
        {
            if (parent.Parent == other)
            {
                throw new ArgumentException("Adding parameter results in infinite recursion");
            }
        }
    }

    /// <summary>
    /// Writes the base properties for a parameters listing. Subclasses may add more, as the generic
    /// scalar does with its default.
    /// </summary>
    public virtual void WriteParametersApiJsonProperties(JsonWriter writer)
    {
        writer.Write("name", Name);
        writer.Write("description", Description);
        writer.Write("type", TypeDescription);
    }

    public abstract bool ReadJson(JsonReader reader);

    public abstract void WriteJson(JsonWriter writer);
}
