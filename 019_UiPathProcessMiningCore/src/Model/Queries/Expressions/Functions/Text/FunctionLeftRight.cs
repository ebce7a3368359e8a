/*
 * Holds the serialized and model forms of the Left and Right text functions. The Left and Right
 * DTO subtypes fix the function kind. ToModel picks the matching syntax constructor and converts
 * both child DTOs. The model then checks argument kinds and builds a syntax tree that yields null
 * for null inputs and keeps the length between zero and the maximum text length.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions.Text;

/// <summary>
/// No constructor here sets Function, so ToModel relies on the two subtypes below to supply Left or
/// Right.
/// </summary>
public record FunctionLeftRightDto : FunctionDto
{
    /// <summary>
    /// Copy constructor used by record with-expressions; SetsRequiredMembers lets it stand in for
    /// setting the required members.
    /// </summary>
    [SetsRequiredMembers]
    protected FunctionLeftRightDto(FunctionLeftRightDto original)
        : base(original)
    {
        Expression = original.Expression;
        Length = original.Length;
    }

    public FunctionLeftRightDto()
    {
    }

    public override FunctionType Function { get; }
    [JsonRequired]
    public required ExpressionNodeDto Expression { get; init; }
    [JsonRequired]
    public required ExpressionNodeDto Length { get; init; }

    /// <summary>
    /// A new set is built on each read, so a field used by both children appears once and callers
    /// may change the result freely.
    /// </summary>
    public override HashSet<FieldId> UsedFields
    {
        get
        {
            var result = new HashSet<FieldId>();
            result.UnionWith(Expression.UsedFields);
            result.UnionWith(Length.UsedFields);
            return result;
        }
    }

    /// <summary>
    /// The stored lambda lets one model type produce either a Left or a Right node later, when the
    /// expression is translated.
    /// </summary>
    public override FunctionLeftRight ToModel(IAppObjectResolver resolver)
        => Function switch
        {
            FunctionType.Left =>
                new FunctionLeftRight(
                    Id,
                    FunctionType.Left,
                    (expression, length) => new Left(expression, length),
                    Expression.ToModel(resolver),
                    Length.ToModel(resolver)),
            FunctionType.Right =>
                new FunctionLeftRight(
                    Id,
                    FunctionType.Right,
                    (expression, length) => new Right(expression, length),
                    Expression.ToModel(resolver),
                    Length.ToModel(resolver)),
            _ => throw new NotSupportedException("Function must be either Left or Right"),
        };
}

public record FunctionLeftDto : FunctionLeftRightDto
{
    public FunctionLeftDto()
    {
        Function = FunctionType.Left;
    }
    
    /// <summary>
    /// The overriding Function property has its own backing field, which the base copy constructor
    /// does not set, so it is copied here.
    /// </summary>
    [SetsRequiredMembers]
    protected FunctionLeftDto(FunctionLeftDto original) : base(original)
    {
        Function = original.Function;
    }

    public override FunctionType Function { get; }
}

public record FunctionRightDto : FunctionLeftRightDto
{
    public FunctionRightDto()
    {
        Function = FunctionType.Right;
    }
    
    [SetsRequiredMembers]
    protected FunctionRightDto(FunctionRightDto original) : base(original)
    {
        Function = original.Function;
    }

    public override FunctionType Function { get; }
}


public record FunctionLeftRight : FunctionBase
{
    public FunctionLeftRight(
        ExpressionNodeId? id,
        FunctionType function,
        Func<IExpression, IExpression, IFunction> expressionFunction,
        ExpressionNode expression,
        ExpressionNode length)
        : base(id, function)
    {
        ExpressionFunction = expressionFunction;
        Expression = expression;
        Length = length;
    }

    public override DataKind DataKind => DataKind.Nominal;

    /// <summary>
    /// Takes the translated text and the translated length and builds the final Left or Right node.
    /// </summary>
    public Func<IExpression, IExpression, IFunction> ExpressionFunction { get; init; }
    public ExpressionNode Expression { get; init; }
    public ExpressionNode Length { get; init; }

    /// <summary>
    /// Text must be nominal and length numeric; failures are reported under the labels "expression"
    /// and "length".
    /// </summary>
    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context)
        => this.CheckFunctionArguments(
        [
            (Expression, "expression", [DataKind.Nominal]),
            (Length, "length", [DataKind.Numeric]),
        ]);

    public override bool MayReturnNull() => ListChildren().Any(x => x.MayReturnNull());
    
    public override IEnumerable<ExpressionNode> ListChildren() => [Expression, Length];
    
    /// <summary>
    /// The first argument is null whenever the text or the length is null. The second clamps the
    /// length, for example 5 stays 5, -3 becomes 0, and anything above DataTypeText.MaxLimit
    /// becomes MaxLimit.
    /// </summary>
    public override IExpression ToAstExpression(IAstExpressionResolver resolver)
        => ExpressionFunction(
            // as Left and Right in SQL can return null if input is null,
            // we check explicitly if the left/right function returns null
            new IfNode(
                new OrNode([
                    new IsNullOperator(resolver.ResolveExpression(Expression)),
                    new IsNullOperator(resolver.ResolveExpression(Length)),
                ]),
                new ConstantNull(),
                resolver.ResolveExpression(Expression)),
            // cap the length at the maximum supported text length
            new IfNode(
                new BooleanOperatorGreater(resolver.ResolveExpression(Length), new ConstantInteger(0)),
                new IfNode(
                    new BooleanOperatorGreater(
                        resolver.ResolveExpression(Length), 
                        new ConstantInteger(DataTypeText.MaxLimit)),
                    new ConstantInteger(DataTypeText.MaxLimit),
                    resolver.ResolveExpression(Length)),
                // a length that is not positive becomes 0
                new ConstantInteger(0))
        );
}
