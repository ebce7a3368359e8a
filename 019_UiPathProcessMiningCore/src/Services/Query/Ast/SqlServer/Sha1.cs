/*
 * Models a SQL Server SHA-1 hash of a message expression, flagged as non-aggregate.
 */
using System;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Ast.SqlServer;

public record Sha1(IExpression Message) : Node, IFunction, IExpression
{
    public bool IsAggregation => false;

    /// <summary>
    /// HASHBYTES yields 20 bytes and CONVERT style 2 writes them as 40 hex characters without a 0x
    /// prefix, so nvarchar(40) fits exactly.
    /// </summary>
    public sealed override SqlFragment ToSql() =>
        $"CONVERT(nvarchar(40), HASHBYTES('SHA1', {Message}), 2)";

    public override INode HandleNode(Func<INode, INode> vf)
    {
        var hasChanged = false;

        var message = Message;
        if (Message is not null)
        {
            message = (IExpression)Message.HandleNode(vf);
            hasChanged = hasChanged || message != Message;
        }

        return vf(hasChanged ? new Sha1(message) : this);
    }
}
