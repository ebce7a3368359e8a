/*
 * Wraps a single selection value as an immutable struct.
 */
namespace Wellano.Persistence.Infos
{
    public readonly struct SelectionInfo(string value)
    {
        public string Value { get; } = value;
    }
}
