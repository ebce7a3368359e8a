using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Text;

/// <summary>
/// Function to cut out a piece of text.
/// </summary>
public record FunctionSubstring : FunctionBase
{
    /// <inheritdoc />
    public override DataKind DataKind { get; } = DataKind.Nominal;

    /// <summary>
    /// Initializes a new instance of <see cref="FunctionSubstring"/>.
    /// </summary>
    /// <param name="id">The object identifier.</param>
    /// <param name="expression">The expression to be sectioned down to a substring.</param>
    /// <param name="start">
    /// The start index in the original expression that marks the beginning of the substring. The string is 1-indexed,
    /// so the first character has index 1.
    /// </param>
    /// <param name="length">
    /// The maximum length of the substring to be cut out. Substrings beginning at the start index with a shorter
    /// length will remain shorter in the result. Negative values are treated as 0.
    /// </param>
    public FunctionSubstring(
        ExpressionNodeId? id,
        ExpressionNode expression,
        ExpressionNode start,
        ExpressionNode length
    )
        : base(id, FunctionType.Substring)
    {
        // Arguments are stored as given. Null handling and bounds are applied only when
        // translating into the query tree, where a null in any of the three arguments makes the
        // result null.
        Expression = expression;
        // On translation, start is clamped to the range 1 to DataTypeText.MaxLimit. A start of 0
        // or -5 becomes 1, and a start above the limit becomes the limit. Validation only checks
        // that start is numeric, not its range.
        Start = start;
        // On translation, length is clamped to the range 0 to DataTypeText.MaxLimit, so a length
        // of -3 gives an empty text. For example, start 2 and length 3 on "abcdef" give "bcd".
        Length = length;
    }

    /// <summary>
    /// The expression to be sectioned down to a substring.
    /// </summary>
    public ExpressionNode Expression { get; init; }
    
    /// <summary>
    /// The start index in the original expression that marks the beginning of the substring. Note, that the string
    /// is 1-indexed (i.e. the first character has index 1).
    /// </summary>
    public ExpressionNode Start { get; init; }
    
    /// <summary>
    /// The maximum length of the substring to be cut out. Substrings beginning at the start index with a shorter
    /// length will remain shorter in the result. Negative values are treated as 0.
    /// </summary>
    public ExpressionNode Length { get; init; }

    /// <inheritdoc />
    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
        => this.CheckFunctionArguments([
            (Expression, "expression", new[] { DataKind.Nominal }),
            (Start, "start", new[] { DataKind.Numeric }),
            (Length, "length", new[] { DataKind.Numeric })
        ]);

    /// <inheritdoc />
    public override bool MayReturnNull()
        => ListChildren().Any(x => x.MayReturnNull());

    /// <inheritdoc />
    public override IEnumerable<ExpressionNode> ListChildren()
        => [Expression, Start, Length];
    
    /// <inheritdoc />
    public override IExpression ToAstExpression(IAstExpressionResolver resolver)
        => new IfNode(
            new OrNode([
                new IsNullOperator(resolver.ResolveExpression(Expression)),
                new IsNullOperator(resolver.ResolveExpression(Start)),
                new IsNullOperator(resolver.ResolveExpression(Length))
            ]),
            new ConstantNull(),
            new Services.Query.Ast.Substring(
                resolver.ResolveExpression(Expression),
                // Limits the start value to 1, the length value to 0 and both to the max string length in UiPath
                new IfNode(
                    new BooleanOperatorGreater(resolver.ResolveExpression(Start), new ConstantInteger(1)),
                    new IfNode(
                        new BooleanOperatorGreater(resolver.ResolveExpression(Start), new ConstantInteger(DataTypeText.MaxLimit)),
                        new ConstantInteger(DataTypeText.MaxLimit),
                        resolver.ResolveExpression(Start)
                    ),
                    new ConstantInteger(1) // Start index value limited to equal to or larger than 1
                ),
                new IfNode(
                    new BooleanOperatorGreater(resolver.ResolveExpression(Length), new ConstantInteger(0)), // Length can be negative. In this case, length == 0
                    new IfNode(
                        new BooleanOperatorGreater(resolver.ResolveExpression(Length), new ConstantInteger(DataTypeText.MaxLimit)),
                        new ConstantInteger(DataTypeText.MaxLimit),
                        resolver.ResolveExpression(Length)
                    ),
                    new ConstantInteger(0) // Length value limited to equal to or larger than 0
                )
            )
        );
}
