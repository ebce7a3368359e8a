namespace Wellano.Distillery.Common;

public partial class XuPathMappings
{
  /// <summary>
  /// Extraction configs under the config folder, their logs under the logs folder.
  /// </summary>
  public XuExtractionPathMappings Extractions { get; }
}
