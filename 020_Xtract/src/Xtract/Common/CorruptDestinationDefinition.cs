/*
 * Represents a destination definition marked as corrupt. It reports a shared fixed type info and a
 * row-based connection type, and keeps the type name it was created with. Every operation that
 * would create, configure, parameterize, read or write a destination throws NotSupportedException
 * with the same message.
 */
using System;
using System.Runtime.CompilerServices;
using Wellano.Connections;
using Wellano.Connections.Parameters;
using Wellano.Extractors.Common;
using Wellano.Json;
using Wellano.Persistence.Infos;

namespace Xtract.Common;

public sealed class CorruptDestinationDefinition : IDestinationDefinition
{
  private const string CorruptMessage = "destination is corrupt";
  /// <summary>
  /// One shared instance serves all corrupt definitions, since the type info holds only constant
  /// values.
  /// </summary>
  private static readonly CorruptDestinationTypeInfo typeInfo = new CorruptDestinationTypeInfo();

  public IDestinationTypeInfo DestinationInfo => (IDestinationTypeInfo) CorruptDestinationDefinition.typeInfo;

  public ConnectionType ConnectionType => ConnectionType.ROWBASED;

  /// <summary>
  /// Null when built with the parameterless constructor. Along with DestinationInfo and
  /// ConnectionType, this is the only member that can be read without throwing.
  /// </summary>
  public string InitialTypeName { get; }

  public CorruptDestinationDefinition()
  {
  }

  public CorruptDestinationDefinition(string initialTypeName) => this.InitialTypeName = initialTypeName;

  public IDestination NewDestination(Wellano.Connections.DestinationSettings settings, JobInfo jobInfo)
  {
    throw new NotSupportedException("destination is corrupt");
  }

  public RunParameterCollection NewRunParameters() => throw new NotSupportedException("destination is corrupt");

  public ScalarRuntimeParameterSet RunParameters() => throw new NotSupportedException("destination is corrupt");

  public IDestination NewDestination(DestinationSettingsBase settings, JobInfo jobInfo)
  {
    throw new NotSupportedException("destination is corrupt");
  }

  public DestinationSettingsBase NewSettings() => throw new NotSupportedException("destination is corrupt");

  public void ApplyRuntimeParameters(
    IDestinationDefinition.TryGetParameterValue tryGetParameterValue)
  {
    throw new NotSupportedException("destination is corrupt");
  }

  /// <summary>
  /// ReadJson and WriteJson throw as well, so a corrupt definition cannot be loaded from or saved
  /// to JSON through this object.
  /// </summary>
  public bool ReadJson(JsonReader reader) => throw new NotSupportedException("destination is corrupt");

  public void WriteJson(JsonWriter writer) => throw new NotSupportedException("destination is corrupt");
}
