using System.Collections.Generic;

using System.Security.AccessControl;

namespace Wellano.Persistence.Secrets
{
    /// <summary>
    /// Subset of operations on file systems (real or mock) in the Windows access control model.
    /// </summary>
    public interface IWindowsFileSystem
    {
        /// <summary>
        /// Returns the security descriptor of the file or directory at the given path so its access
        /// rules can be inspected.
        /// </summary>
        IWindowsFileSecurity GetFileSecurity(string path);

        void CreateDirectory(string path, DirectorySecurity security);
    }

    /// <summary>
    /// Subset of operations on files (real or mock) in the Windows access control model.
    /// </summary>
    public interface IWindowsFileSecurity
    {
        /// <summary>
        /// Lists the access rules of this file, one entry per rule in the access control list.
        /// </summary>
        IEnumerable<FileSystemAccessRule> EnumerateAccessRules();
    }
}
