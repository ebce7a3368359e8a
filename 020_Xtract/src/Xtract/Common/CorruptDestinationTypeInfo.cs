/*
 * Gives the corrupt destination type constant values: display name Corrupt!, no license or result
 * type, no pull or complex parameters, null definition name.
 */
using Wellano.Connections;
using Wellano.Licensing;

namespace Xtract.Common;

public sealed class CorruptDestinationTypeInfo : IDestinationTypeInfo
{
  public LicenseDestination LicenseName => LicenseDestination.NONE;

  public string GuiName => "Corrupt!";

  public string DefinitionName => (string) null!;

  public bool IsPullDestination => false;

  public DestinationResultType DestinationResultType => DestinationResultType.NONE;

  public bool ComplexParameterSetsSupported => false;
}
