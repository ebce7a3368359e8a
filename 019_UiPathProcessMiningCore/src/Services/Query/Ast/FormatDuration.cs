/*
 * Builds a SQL CASE expression that turns a millisecond duration into text with a unit, choosing
 * seconds, minutes, hours or days by size. ToSql assembles existing nodes (CaseWhen, comparisons,
 * Division, Round, Cast, Concat) and renders them, so Argument appears in every branch of the
 * emitted SQL. HandleNode rewrites only Argument.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Converts milliseconds double to string e.g. "1.23 hours"
/// </summary>
public record FormatDuration(IExpression Argument) : Node, IFunction
{
    public bool IsAggregation => false;

    /// <summary>
    /// Branches are tested in order. Null yields NULL. Below 60,000 the value is divided by 1,000,
    /// including negatives. Below 3,600,000 it is divided by 60,000, and below 86,400,000 by
    /// 3,600,000. Anything else falls to the ELSE branch and is divided by 86,400,000. For example,
    /// 90,000 ms matches the minutes branch and gives 1.5 minutes.
    /// </summary>
    public sealed override SqlFragment ToSql()
        => new CaseWhen(
            [
                new ConditionAndValue(new IsNullOperator(Argument), new ConstantNull()),
                CreateConditionAndValue(
                    new BooleanOperatorLess(Argument, new ConstantDouble(60_000d)),
                    new Division(Argument, new ConstantDouble(1000d)),
                    "seconds"),
                CreateConditionAndValue(
                    new AndNode(
                    [
                        new BooleanOperatorGreaterEqual(Argument, new ConstantDouble(60_000d)),
                        new BooleanOperatorLess(Argument, new ConstantDouble(3_600_000d)),
                    ]),
                    new Division(Argument, new ConstantDouble(60_000d)),
                    "minutes"),
                CreateConditionAndValue(
                    new AndNode(
                    [
                        new BooleanOperatorGreaterEqual(Argument, new ConstantDouble(3_600_000d)),
                        new BooleanOperatorLess(Argument, new ConstantDouble(8.64e+7)),
                    ]),
                    new Division(Argument, new ConstantDouble(3_600_000d)),
                    "hours"),
            ],
            CreateConcat(new Division(Argument, new ConstantDouble(8.64e+7)), "days")
        ).ToSql();

    /// <summary>
    /// Pairs a range condition with the formatted text, so every non-null branch produces the same
    /// number-plus-unit shape as the ELSE value.
    /// </summary>
    static ConditionAndValue CreateConditionAndValue(IBooleanExpression condition, IExpression value, string unit)
        => new(condition, CreateConcat(value, unit));

    /// <summary>
    /// Rounds to two decimals, casts to float, then appends a space and the unit. For example,
    /// 5,400,000 / 3,600,000 = 1.5 becomes 1.5 followed by " hours".
    /// </summary>
    static Concat CreateConcat(IExpression value, string unit)
        => new([new Cast(new Round(value, new ConstantInteger(2L)), new DataTypeFloat()), new ConstantText(" " + unit)]);

    public override INode HandleNode(Func<INode, INode> handler)
    {
        var changed = false;
        var argument = Argument;
        if (Argument != null)
        {
            argument = (IExpression)Argument.HandleNode(handler);
            changed = changed || !ReferenceEquals(argument, Argument);
        }
        // The duration node is rebuilt only when the argument was replaced, and the handler always
        // runs after the argument.
        return handler(changed ? new FormatDuration(argument) : this);
    }
}
