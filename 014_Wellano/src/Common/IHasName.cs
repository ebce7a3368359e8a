/*
 * Gives implementers a Name string that can be read and replaced.
 */
namespace Wellano.Common
{
    public interface IHasName
    {
        string Name { get; set; }
    }
}
