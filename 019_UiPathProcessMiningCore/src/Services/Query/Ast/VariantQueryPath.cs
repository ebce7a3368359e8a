/*
 * Renders each key as a quoted bracketed segment with single quotes doubled, so a and b's give
 * ['a']['b''s']. HandleNode visits no children.
 */
using System.Diagnostics.CodeAnalysis;

namespace UiPath.ProcessMining.Core.Services.Query.Ast;

[ExcludeFromCodeCoverage]
public record VariantQueryPath(List<string> Path): Node
{
    public sealed override SqlFragment ToSql() => new(string.Join(string.Empty, Path.Select(e => $"['{e?.Replace("'", "''")}']")));

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var changed = false;

        var path = Path;

        return vf(changed ? new VariantQueryPath(path) : this);
    }
}
