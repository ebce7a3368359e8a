namespace UiPath.ProcessMining.ErrorReporting.UserMessageContainer;

/// <summary>
/// Collects the messages reported to the user while one request runs.
/// </summary>
public interface IUserMessageContainer
{
    IReadOnlyList<TranslatableMessageDto> Messages { get; }
    void Add(TranslatableMessageDto message);
}

public class UserMessages : IUserMessageContainer
{
    private readonly List<TranslatableMessageDto> _messages = [];
    public IReadOnlyList<TranslatableMessageDto> Messages => _messages;
    public void Add(TranslatableMessageDto message) => _messages.Add(message);
}
