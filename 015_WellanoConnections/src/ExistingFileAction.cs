/*
 * Settings value saying how to treat an already existing file.
 */
namespace Wellano.Connections
{
    public enum ExistingFileAction
    {
        None = 0,
        Replace = 1,
        Abort = 2
    }
}
