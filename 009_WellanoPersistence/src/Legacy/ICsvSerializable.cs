using System.IO;

namespace Wellano.Persistence.Legacy;

/// <summary>
/// An interface for objects that can be serialized to CSV as part of V1 extraction definitions and
/// log statistics.
/// </summary>
public interface ICsvSerializable
{
    /// <summary>
    /// Writes the object in CSV format to the given writer.
    /// </summary>
    /// <param name="writer">The writer to write the CSV data to.</param>
    void WriteCsv(StreamWriter writer);
}
