// Stand-in for the messaging library's handler outcome: what becomes of a handled message.
namespace UiPath.ProcessMining.Messaging.Contracts;

public enum MessageResult
{
    Complete,
    Abandon,
    DeadLetter
}
