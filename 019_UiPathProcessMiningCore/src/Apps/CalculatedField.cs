using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Filters;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Model.Queries.Expressions;
using UiPath.ProcessMining.Core.Services.Query.Ast;
using UiPath.ProcessMining.Core.Services.Query.Construction;

namespace UiPath.ProcessMining.Core.Apps;

/// <summary>
/// A field of a table whose value an expression computes. The expression is resolved on first use,
/// so it may refer to fields added to the app after this one. Fields are equal when their ids are.
/// </summary>
public record CalculatedField : IField
{
    private readonly Lazy<ExpressionNode> _expression;

    public CalculatedField(IAppObjectResolver resolver, CalculatedFieldDto field, bool exists, bool isRestricted, Table table)
    {
        Id = field.Id;
        Display = field.Display ?? field.Id.Value;
        DataKind = field.DataKind;
        Exists = exists;
        IsRestricted = isRestricted;
        Table = table;
        _expression = new Lazy<ExpressionNode>(() => field.Expression.ToModel(resolver));
        // Same kind and expression give the same hash, so a precomputed column can stand in.
        var settings = $"{field.DataKind}:{JsonConvert.SerializeObject(field.Expression)}";
        SettingsHash = new Hash(Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(settings))));
    }

    public FieldId Id { get; }
    public string Display { get; }
    public DataKind DataKind { get; }
    public bool Exists { get; }
    public bool IsRestricted { get; }
    public bool IsUserConfiguredPrimaryKey => false;
    public Table Table { get; }
    public ExpressionNode Expression => _expression.Value;
    public Hash SettingsHash { get; }

    /// <summary>The name of the column a materialized copy of this field takes.</summary>
    public string Column => Id.Value;

    public ColumnDataType DatabaseType => DataKind.RepresentativeDatabaseType();

    public string DebugName => $"{Table.Fqn}.{Column} ({nameof(CalculatedField)})";

    public IExpression ToAst(IAstExpressionResolver resolver)
        => Services.Query.Construction.DataQueryBuilderUtils.ToNonBooleanExpression(Expression, resolver);

    /// <summary>
    /// Checks the expression as a row-based calculation on this field's table, as an expression
    /// request in row scope is checked: fields that depend on cropping filters are disallowed.
    /// </summary>
    public IEnumerable<(ExpressionNode Node, MessageDetails Message)> Validate(TableGraph tableGraph,
        ISet<IField> disallowedFields, CombineOrFilter? rbacFilter) =>
        Expression.ValidateTree(new ValidationContext(ExpressionScope.RowBased)
        {
            Table = Table,
            CalculatedField = this,
            TableGraph = tableGraph,
            DisallowedFields = disallowedFields,
            ValidationOptions = ExpressionValidationOptions.None,
            RbacFilter = rbacFilter
        });

    public bool Equals(IField? other) => other is not null && Id.Equals(other.Id);

    public virtual bool Equals(CalculatedField? other) => Equals((IField?)other);

    public override int GetHashCode() => Id.GetHashCode();
}
