namespace Wellano.Extractors.Common
{
    /// <summary>
    /// An object that copies itself with everything it owns; the CopyDeep extension gives the
    /// typed copy.
    /// </summary>
    public interface IDeepCopyable
    {
        object ObjectCopyDeep();
    }

    /// <summary>
    /// An object that copies itself, sharing what it references.
    /// </summary>
    public interface IShallowCopyable<out T>
    {
        T Copy();
    }
}
