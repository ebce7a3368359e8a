namespace Wellano.Common
{
    /// <summary>
    /// The platform's I/O error codes that IoHelper compares with an exception's HResult.
    /// </summary>
    public interface IErrors
    {
        int SharingViolation { get; }

        int FileExists { get; }

        int BrokenPipe { get; }
    }
}
