namespace UiPath.ProcessMining.Core.Services.ApplicationDataLocationProvider
{
    /// <summary>
    /// Represents a blob location for Airflow,.
    /// </summary>
    /// <param name="Container"> The bottom-most tenant container </param>
    /// <param name="Prefix" > Any additional path for directory of blobs </param>
    public record BlobLocationForAirflowDto(string Container, string Prefix);
}
