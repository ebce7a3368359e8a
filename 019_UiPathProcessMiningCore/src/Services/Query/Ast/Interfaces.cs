namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>Value expression.</summary>
public interface IExpression : IGroupByExpression;

/// <summary>Condition; turned into a value only through an explicit node such as IfNode.</summary>
public interface IBooleanExpression : INode;

/// <summary>Expression allowed in GROUP BY.</summary>
public interface IGroupByExpression : INode;

/// <summary>Source of rows in FROM.</summary>
public interface ITableSource : INode;

/// <summary>Column of a select list.</summary>
public interface IColumn : INode;

/// <summary>Constant or parameter value.</summary>
public interface IConstant : IExpression, IGroupByExpression;

/// <summary>Query that returns rows.</summary>
public interface IQuery : ICteCapable;

/// <summary>Select, or a union of selects.</summary>
public interface ISelect : IQuery;

/// <summary>Statement that returns no rows.</summary>
public interface IStatement : INode;

/// <summary>GROUP BY clause.</summary>
public interface IGroupBy : INode;

/// <summary>Right-hand side of IN: a list of values or a subquery.</summary>
public interface ISequenceExpression : INode;

/// <summary>Unit of a TIMESTAMPDIFF.</summary>
public interface ITimeStampDiffUnit : INode;
