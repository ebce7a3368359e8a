using System.IO;
using Wellano.Common;

namespace Wellano.Tests;

public class IoHelperTests
{
    [Fact]
    public void FileExistsAndSharingViolationAreRecognisedOnThisPlatform()
    {
        // GetTempFileName creates the file, so the CreateNew below fails because the file exists.
        var path = Path.GetTempFileName();
        try
        {
            var exists = Assert.ThrowsAny<IOException>(() => File.Open(path, FileMode.CreateNew).Dispose());
            Assert.True(exists.IsErrorFileExists());
            Assert.False(exists.IsErrorSharingViolation());
            // FileShare.None on this handle makes the second open below a sharing violation.
            using var held = File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            var shared = Assert.ThrowsAny<IOException>(() => File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose());
            Assert.True(shared.IsErrorSharingViolation());
        }
        finally
        {
            File.Delete(path);
        }
    }
}
