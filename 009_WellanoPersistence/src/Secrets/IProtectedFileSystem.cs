using System.Threading.Tasks;

namespace Wellano.Persistence.Secrets
{
    /// <summary>
    /// Abstraction of operations on the file system for protected files.
    /// </summary>
    public interface IProtectedFileSystem
    {
        /// <summary>
        /// Reports whether a file exists at the given path; protected files are looked up through
        /// this before being read.
        /// </summary>
        bool FileExists(string path);

        void CreateDirectoryWithDefaultAccessRestriction(string path);

        /// <summary>
        /// Creates a directory meant for private use, as opposed to the default access restriction
        /// above.
        /// </summary>
        void CreatePrivateDirectory(string path);

        /// <summary>
        /// Tries whether the given path supports creating new files and reading their security attributes.
        /// </summary>
        bool CheckFileAccessSanity(string path);

        Task<string> ReadAllTextAsync(string path);

        Task WritePrivateFileAsync(string path, string content);
    }
}
