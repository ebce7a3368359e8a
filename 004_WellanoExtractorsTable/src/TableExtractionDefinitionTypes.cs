/*
 * Declares the enums used to describe table extraction: where-clause block kinds, boolean and
 * comparison operators, sort and index directions, join kinds and set types. It also declares the
 * interfaces that where blocks and where-clause definitions implement.
 */
using System;
using System.Collections.Generic;
using Wellano.Common;
using Wellano.Extractors.Common;
using Wellano.Logging;
using ERPConnect.Utils;
using ERPConnect;
using Exception = System.Exception;

namespace Wellano.Extractors.Table {
	public enum BlockType {
		ColumnName,
		Operator,
		Literal,
		Parameter,
		Script,
		FreeSql,
		BoolOperator,
		Group,
	}

	public enum BooleanOperator {
		And,
		Or,
		AndNot,
		OrNot,
	}

	public enum IndexDirection {
		None,
		Ascending,
		Descending,
	}

	public enum JoinOperator {
		Inner,
		Outer,
	}

	public enum Operator {
		Equal = 0,
		NotEqual,
		LessThan,
		GreaterThan,
		LessOrEqual,
		GreaterOrEqual,
		ContainsPattern,
		NotContainsPattern,
		In,
		NotIn,
	}

	public enum Order {
		Ascending,
		Descending,
	}

	public enum SetType {
		String,
		Number,
		Select,
	}

	/// <summary>
	/// Internal classification of where-clause tokens.
	/// </summary>
	enum WhereTokenType {
		Other,
		StringLiteral,
		InKeyword,
	}

	/// <summary>
	/// A where block reports which block types may follow it and renders itself to text through
	/// GetStringValue.
	/// </summary>
	public interface IWhereBlock : IDeepCopyable {
		IEnumerable<BlockType> ValidTransitions { get; }
		BlockType Type { get; }

		string GetStringValue();
	}

	internal interface IValidatableBlock {
		bool TryValidate(out string error);
	}

	/// <summary>
	/// Blocks implementing this are rebound to a parameter set, then receive values from a provider
	/// function.
	/// </summary>
	internal interface IParameterizableBlock {
		void ReplaceSelectionParameterReferences(ComplexRuntimeParameterSet parameters);
		void ApplyParameterValue(Func<RuntimeParameter, object> valueProvider, ILog logger);
	}

	/// <summary>
	/// Carries both a block sequence and a plain clause string, plus the fields that can be
	/// selected.
	/// </summary>
	public interface IWhereClauseDefinition {
		WhereBlockSequence WhereBlocks { get; set; }

		string WhereClause { get; set; }

		IEnumerable<TableField> GetSelectableFields();
	}
}
