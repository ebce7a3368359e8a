/*
 * Returns an Azure.Core AccessToken synchronously, with no cancellation parameter.
 */
namespace UiPath.ProcessMining.Core.Services.Temporal
{
    public interface ITemporalTokenRetrieverService
    {
        Azure.Core.AccessToken GetAccessToken();
    }
}
