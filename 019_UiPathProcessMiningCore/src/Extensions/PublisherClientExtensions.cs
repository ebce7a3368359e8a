/*
 * Publishes messages with a fixed process-mining source URI. When no time-to-live is given, it
 * defaults to 30 seconds.
 */
using UiPath.ProcessMining.Messaging.Contracts;

namespace UiPath.ProcessMining.Core.Extensions;

public static class PublisherClientExtensions
{
    private static readonly Uri ProcessMiningSource = new("urn:uipath:processmining");
    
    public static Task PublishAsync<T>(this IPublisherClient client, string topicName, T data, TimeSpan timeToLive, CancellationToken cancellationToken) 
        => client.PublishAsync(ProcessMiningSource, topicName, data, timeToLive, cancellationToken);
    
    public static Task PublishAsync<T>(this IPublisherClient client, string topicName, T data, CancellationToken cancellationToken) 
        => client.PublishAsync(ProcessMiningSource, topicName, data, TimeSpan.FromSeconds(30), cancellationToken); 
}
