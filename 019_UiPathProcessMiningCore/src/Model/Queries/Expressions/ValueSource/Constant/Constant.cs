using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource.Constant;

/// <summary>Transfer form of a fixed value of the given kind; a missing value is null.</summary>
public record ConstantDto : ExpressionNodeDto
{
    public override ExpressionNodeType Type => ExpressionNodeType.Constant;

    [JsonRequired]
    [JsonProperty("kind")]
    [JsonConverter(typeof(StringEnumConverter))]
    public DataKind DataKind { get; init; }

    public object? Value { get; init; }

    public override HashSet<FieldId> UsedFields => [];

    public override Constant ToModel(IAppObjectResolver resolver) => new(Id, DataKind, Value);
}

/// <summary>
/// A fixed value. It reaches the SQL as a parameter typed after its kind, never as literal text.
/// </summary>
public record Constant(ExpressionNodeId? Id, DataKind Kind, object? Value) : ExpressionNode(Id)
{
    public override ExpressionNodeType Type => ExpressionNodeType.Constant;

    public override string Name => "constant";

    public override DataKind DataKind => Kind;

    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context) => [];

    public override IExpression ToAstExpression(IAstExpressionResolver resolver)
        => Value is null ? new ConstantNull() : new ParameterValue(Value, Kind.RepresentativeDatabaseType().ToAst());

    public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver)
        => Value is true ? new ConstantTrue() : new ConstantFalse();

    public override bool MayReturnNull() => Value is null;

    public override IEnumerable<ExpressionNode> ListChildren() => [];
}
