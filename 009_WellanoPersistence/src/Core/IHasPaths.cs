using System.Collections.Generic;

namespace Wellano.Persistence.Core;

/// <summary>
/// An item stored below folders: its path segments, the item's own name last.
/// </summary>
public interface IHasPaths
{
    IEnumerable<string> PathsIter { get; }
}
