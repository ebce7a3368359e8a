using Wellano.Persistence.Core;

namespace Wellano.Persistence.Stores;

/// <summary>
/// The named store of the extractions' general settings.
/// </summary>
public interface IExtractionGeneralStore : INamedStore<ValidPath, Extraction>
{
}
