/*
 * Exposes the extraction stores to the runtime environment.
 */
namespace Wellano.Runtime.Core;

public interface IExtractionProvider
{
    IExtractionStores Extractions();
}
