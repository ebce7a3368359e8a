using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.ErrorReporting;

namespace UiPath.ProcessMining.Core.Model.Queries.Expressions;

/// <summary>
/// A validation message: its key and the values its text needs.
/// </summary>
public record MessageDetails(ErrorMessageKeys Key, Dictionary<string, string> Details)
{
    public MessageDetails(ErrorMessageKeys key) : this(key, new Dictionary<string, string>())
    {
    }

    public TranslatableMessageDto ToTranslatableMessageDto() =>
        new() { Key = Key.ToString(), Category = Key.GetEnumMessageCategory(), Details = Details };
}
