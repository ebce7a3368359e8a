/*
 * Marks a special value through a Type string.
 */
namespace UiPath.ProcessMining.Core.Model.Queries;

public interface ISpecialValue
{
    string Type { get; }
}
