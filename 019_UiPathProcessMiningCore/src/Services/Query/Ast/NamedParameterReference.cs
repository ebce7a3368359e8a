/*
 * Represents a named query parameter that renders as its name alone in SQL and has no constant
 * value to read.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public record NamedParameterReference(string Name) : Node, IParameter
{
    public override sealed SqlFragment ToSql() => new(Name);

    public override INode HandleNode(Func<INode, INode> vf) => vf(this);

    public object? Constant => throw new NotSupportedException();
}
