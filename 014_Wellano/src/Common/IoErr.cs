namespace Wellano.Common
{
    /// <summary>
    /// Defines the Windows I/O (i.e. IO.File) error codes.
    /// </summary>
    public readonly struct WindowsIoErr : IErrors
    {
        /// <summary>
        /// ERROR_SHARING_VIOLATION
        /// </summary>
        public int SharingViolation => 0x20;

        /// <summary>
        /// ERROR_FILE_EXISTS
        /// </summary>
        public int FileExists => 0x50;

        /// <summary>
        /// ERROR_BROKEN_PIPE
        /// </summary>
        public int BrokenPipe => 0x6D;
    }

    /// <summary>
    /// Defines the Unix I/O (i.e. IO.File) error codes.
    /// </summary>
    public readonly struct UnixIoErr : IErrors
    {
        /// <summary>
        /// USR/INCLUDE/ASM-GENERIC/ERRNO-BASE.H
        /// 
        /// EAGAIN 11
        /// Try again
        /// </summary>
        public int SharingViolation => 11;

        /// <summary>
        /// USR/INCLUDE/ASM-GENERIC/ERRNO-BASE.H
        /// 
        /// EEXIST 17
        /// File exists
        /// </summary>
        public int FileExists => 17;

        /// <summary>
        /// USR/INCLUDE/ASM-GENERIC/ERRNO-BASE.H
        /// 
        /// EPIPE 32
        /// Broken pipe
        /// </summary>
        public int BrokenPipe => 32;
    }
}
