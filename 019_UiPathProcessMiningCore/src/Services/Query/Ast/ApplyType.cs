namespace UiPath.ProcessMining.Core.Services.Query.Ast;

/// <summary>
/// Kinds of APPLY or lateral join. TableSourceApply renders CrossApply and the Snowflake lateral
/// join renders Inner.
/// </summary>
public enum ApplyType
{
    Cross,
    CrossApply,
    Inner
}
