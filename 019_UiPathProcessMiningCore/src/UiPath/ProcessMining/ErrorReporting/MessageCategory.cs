namespace UiPath.ProcessMining.ErrorReporting;

/// <summary>
/// The kind of a reported message. Error, Unexpected and Technical fail a request; User and
/// Warning messages are reported to the user and let it go on.
/// </summary>
public enum MessageCategory
{
    Error,
    Warning,
    User,
    Unexpected,
    Technical
}

/// <summary>
/// Tags an enum member (a message key) with the category it is reported under.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class MessageCategoryAttribute(MessageCategory category) : Attribute
{
    public MessageCategory Category { get; } = category;
}

public static class MessageCategoryExtensions
{
    /// <summary>
    /// The category a key's member carries; a member without the attribute counts as Unexpected.
    /// </summary>
    public static MessageCategory GetEnumMessageCategory<TKey>(this TKey key) where TKey : Enum =>
        typeof(TKey).GetField(key.ToString())?
            .GetCustomAttributes(typeof(MessageCategoryAttribute), false)
            .OfType<MessageCategoryAttribute>()
            .FirstOrDefault()?.Category ?? MessageCategory.Unexpected;

    public static bool IsError(this MessageCategory category) =>
        category is MessageCategory.Error or MessageCategory.Unexpected or MessageCategory.Technical;
}

/// <summary>
/// A message as it is handed to the front end: its key, category and the values its text needs.
/// </summary>
public record TranslatableMessageDto
{
    public string Key { get; init; } = string.Empty;
    public MessageCategory Category { get; init; }
    public Dictionary<string, string> Details { get; init; } = new();
}
