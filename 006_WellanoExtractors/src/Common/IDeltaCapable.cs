namespace Wellano.Extractors.Common
{
    /// <summary>
    /// A definition that can return only the changes since its last run.
    /// </summary>
    public interface IDeltaCapable
    {
        bool IsDeltaEnabled { get; }
    }
}
