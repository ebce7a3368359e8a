using System.Threading.Tasks;
using System.Threading;
using Wellano.Common.VersionHistory;

namespace Wellano.Persistence.Stores
{
    /// <summary>
    /// Version stores which control the persistence of
    /// versions histories describing settings which are kept inside.
    /// </summary>
    public interface IVersionStore
    {
        /// <summary>
        /// Getting the last version of the history or
        /// `VersionNumber.Zero` if the version store does not exist.
        /// </summary>
        Task<VersionNumber> TryGetAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Getting the last version of the history or
        /// creates a new version store and returns `VersionNumber.First` if
        /// it does not exist.
        /// </summary>
        Task<VersionNumber> GetOrCreateAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Create a version store, throws in the case is already exists.
        /// </summary>
        Task CreateAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Perform all updates of a version store to get the last
        /// version of this settings.
        /// </summary>
        Task UpdateAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Validates whether the configuration stored in this object
        /// of generated settings is the correct version and if it is so,
        /// returns it.
        /// </summary>
        /// <exception cref="VersionHistories.VersionHistoryInvalidVersionNumber">
        /// If the version stored inside the object is not the last version which
        /// was generated before.
        /// </exception>
        /// <exception cref="VersionHistories.VersionHistoryDuplicateVersionNumbers">
        /// If the version stored inside the object refers to several version fields
        /// in the local object generated before.
        /// </exception>
        /// <exception cref="VersionHistories.VersionHistoryCorruptedIdentifiers">
        /// If identifier do not match the hash map which was generated ahead.
        /// </exception>
        Task EnsureConfigVersionIsCompatibleAsync(CancellationToken cancellationToken);
    }
}
