// Stand-in for the messaging library's publisher: sends one message to a topic.
namespace UiPath.ProcessMining.Messaging.Contracts;

public interface IPublisherClient
{
    Task PublishAsync<T>(Uri source, string topicName, T data, TimeSpan timeToLive, CancellationToken cancellationToken);
}
