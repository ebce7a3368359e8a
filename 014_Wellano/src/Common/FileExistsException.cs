/*
 * An IOException for a conflicting file that keeps the path and the caller's HResult and builds
 * its message from the path.
 */
using System.IO;

namespace Wellano.Common
{
    public sealed class FileExistsException : IOException
    {
        /// <summary>Restituisce il percorso al file in conflitto.</summary>
        public string Path { get; }

        private static string GetMessage(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                return "The file '" + path + "' exists.";
            }
            // Runs inside the base constructor call, so a null or empty path throws
            // ArgumentNullOrEmptyException before any instance exists.
            throw new ArgumentNullOrEmptyException("path");
        }

        public FileExistsException(string path, int hResult)
            : base(GetMessage(path), hResult)
        {
            Path = path;
        }
    }
}
