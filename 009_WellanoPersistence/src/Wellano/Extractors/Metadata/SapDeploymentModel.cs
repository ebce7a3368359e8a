namespace Wellano.Extractors.Metadata;

/// <summary>
/// How the SAP system of a run is deployed, as recorded in the run statistics.
/// </summary>
public enum SapDeploymentModel
{
    Unknown,
}
