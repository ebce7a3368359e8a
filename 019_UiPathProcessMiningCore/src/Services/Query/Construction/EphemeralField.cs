/*
 * Describes a query field that exists only within the query being built. It has an id and a data
 * kind and may be bound to a table. Name members answer from the id, while database-backed members
 * throw.
 */
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Extensions;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Services.Query.Ast;

namespace UiPath.ProcessMining.Core.Services.Query.Construction;

/// <summary>
/// A field that can be constructed ephemerally in a query construction
/// </summary>
public record EphemeralField : IField
{
	public EphemeralField(string id, DataKind dataKind, Table? table = null)
	{
		// The id is first passed through the reserved-name helper, then checked as an identifier
		// with ':' supplied to that check.
		Id = new FieldId(QueryConstants.ReservedName(id).CheckValidIdentifier(':'));
		DataKind = dataKind;
		Table_ = table;
	}

	public string DebugName => $"{Table.Fqn}.{Column} ({nameof(EphemeralField)})";
	/// <summary>
	/// Throws when no table was given, so DebugName throws too.
	/// </summary>
	public Table Table => Table_ ?? throw new InvalidOperationException();
	public string Column => Id.Value;
	public DataKind DataKind { get; }
	public FieldId Id { get; init; }
	private Table? Table_ { get; init; }
	public string Display => Id.Value;
	/// <summary>
	/// These members and ToAst are unsupported, so callers must not query them on an ephemeral
	/// field.
	/// </summary>
	public bool Exists => throw new NotSupportedException();
	public bool IsRestricted => throw new NotSupportedException();
	public bool IsUserConfiguredPrimaryKey => false;
	public ColumnDataType DatabaseType => throw new NotSupportedException();
	public string DbId => throw new NotSupportedException();

	/// <summary>
	/// Hashing and comparison with any IField use only the id, so table and data kind are ignored
	/// there.
	/// </summary>
	public override int GetHashCode() => Id.GetHashCode();
	public bool Equals(IField? other) => Id.Equals(other?.Id);
	public IExpression ToAst(IAstExpressionResolver resolver) => throw new NotSupportedException();
}
