/*
 * Join kinds; Left aliases LeftOuter, so the two compare equal.
 */
namespace UiPath.ProcessMining.Core.Services.Query.Ast;

public enum JoinType
{
    Inner,
    LeftOuter,
    Left = LeftOuter,
    RightOuter,
    FullOuter
}
