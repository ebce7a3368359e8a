/*
 * File destination settings: a name generator and a settable existing-file action.
 */
namespace Wellano.Connections
{
    public interface IFileDestinationSettings
    {
        NameGenerator NameGenerator { get; }
        ExistingFileAction ExistingFileAction { get; set; }
    }
}
