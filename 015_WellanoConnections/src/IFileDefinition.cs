/*
 * A definition that carries a directory path as a string.
 */
namespace Wellano.Connections
{
    public interface IFileDefinition
    {
        string Directory { get; }
    }
}
