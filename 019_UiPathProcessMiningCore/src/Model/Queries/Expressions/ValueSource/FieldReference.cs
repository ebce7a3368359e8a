using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.ValueSource;

/// <summary>Transfer form of a reference to a field of the app.</summary>
public record FieldReferenceDto : ExpressionNodeDto
{
    public override ExpressionNodeType Type => ExpressionNodeType.Reference;

    [JsonRequired]
    public FieldId Reference { get; init; }

    public override HashSet<FieldId> UsedFields => [Reference];

    /// <summary>An unknown field throws the field-not-found error.</summary>
    public override FieldReference ToModel(IAppObjectResolver resolver) => new(Id, resolver.GetField(Reference));
}

/// <summary>An expression that reads one field; the resolver decides where the field comes from.</summary>
public record FieldReference(ExpressionNodeId? Id, IField Field) : ExpressionNode(Id)
{
    public FieldReference(IField Field) : this(null, Field)
    {
    }

    public override ExpressionNodeType Type => ExpressionNodeType.Reference;

    public override string Name => Field.Display;

    public override DataKind DataKind => Field.DataKind;

    /// <summary>Checks on the fields an expression uses run over the whole tree in ExpressionValidation.</summary>
    public override IEnumerable<(ExpressionNode, MessageDetails)> Validate(IValidationContext context) => [];

    public override IExpression ToAstExpression(IAstExpressionResolver resolver) => resolver.ResolveField(Field);

    /// <summary>A boolean field holds true, false or null; only true passes.</summary>
    public override IBooleanExpression ToAstBoolean(IAstExpressionResolver resolver)
        => new BooleanOperatorEqual(resolver.ResolveField(Field), new ConstantInteger(1));

    public override bool MayReturnNull() => true;

    public override IEnumerable<ExpressionNode> ListChildren() => [];
}
