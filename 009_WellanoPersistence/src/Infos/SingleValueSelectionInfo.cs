/*
 * Holds one single-value selection; a default instance's Value is null.
 */
namespace Wellano.Persistence.Infos
{
    public readonly struct SingleValueSelectionInfo(string value)
    {
        public string Value { get; } = value;
    }
}
