namespace UiPath.ProcessMining.Core.Model.Queries.Expressions.Functions;

/// <summary>Marks a constructor parameter that takes a child node of the expression.</summary>
[AttributeUsage(AttributeTargets.Parameter)]
public sealed class ExpressionNodeSlotAttribute : Attribute;
