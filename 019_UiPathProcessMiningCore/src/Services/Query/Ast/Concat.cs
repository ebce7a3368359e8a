namespace UiPath.ProcessMining.Core.Services.Query.Ast;

using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Represents the SQL CONCAT function that concatenates multiple string values together.
/// </summary>
public record Concat : Node, IFunction, IGroupByExpression
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Concat"/> class with no arguments.
    /// </summary>
    /// <exception cref="ArgumentException">Always thrown, as fewer than two arguments are provided.</exception>
    public Concat()
        : this(Array.Empty<IExpression>())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Concat"/> class with the specified arguments.
    /// </summary>
    /// <param name="arguments">The expressions to concatenate.</param>
    /// <exception cref="ArgumentException">Thrown when fewer than two arguments are provided.</exception>
    public Concat(IReadOnlyCollection<IExpression> arguments)
    {
        // The parameterless constructor passes an empty array, so it always throws here.
        if (arguments.Count < 2)
        {
            throw new ArgumentException("CONCAT requires at least two arguments");
        }

        Arguments = arguments;
    }

    /// <summary>
    /// Gets or sets the expressions to be concatenated.
    /// </summary>
    public IReadOnlyCollection<IExpression> Arguments
    {
        get;
        set;
    }

    /// <summary>
    /// Determines whether this function is an aggregation function.
    /// </summary>
    /// <returns>Always returns false as CONCAT is not an aggregation function.</returns>
    public bool IsAggregation => false;

    /// <summary>
    /// Converts this node to its SQL representation.
    /// </summary>
    /// <returns>A SQL fragment representing the CONCAT function.</returns>
    public sealed override SqlFragment ToSql() =>
        $"CONCAT({SqlFragment.Join(", ", Arguments)})";

    /// <summary>
    /// Recursively handles nodes in the AST tree by applying the provided transform function.
    /// </summary>
    /// <param name="vf">The transform function to apply to each node.</param>
    /// <returns>A new node with the transformed child nodes.</returns>
    public override INode HandleNode(Func<INode, INode> vf)
    {
        var anyNewNodes = false;

        // Select keeps the count and order, so a rebuilt Concat passes the two-argument check
        // whenever this one did. The cast throws if vf returns a node that is not an IExpression.
        var newArguments = Arguments.Select(x => (IExpression)x.HandleNode(vf)).ToList();
        // Compares elements with Equals, not by reference.
        anyNewNodes = anyNewNodes || !newArguments.SequenceEqual(Arguments);

        // vf sees this node only after all arguments are rewritten.
        return vf(
            anyNewNodes
                ? new Concat(newArguments)
                : this);
    }
}
