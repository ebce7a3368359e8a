using System.Text.Json.Serialization;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Filters;

/// <summary>
///     Disallows every filter Type/Kind that isn't explicitly mapped. Any unrecognized
///     filter fails loudly instead of the query silently running without it.
/// </summary>
[JsonConverter(typeof(UnknownFilterConverter))]
public class UnknownFilterDto
{
    /// <summary>
    /// Building this type always throws, so an unmapped kind or type stops the whole request;
    /// missing values are reported as "&lt;missing&gt;".
    /// </summary>
    public UnknownFilterDto(string? kind, string? type)
    {
        throw new BadRequestException(
            ErrorMessageKeys.UnsupportedFilterTypeKind,
            new Dictionary<string, string>
            {
                ["kind"] = kind ?? "<missing>",
                ["type"] = type ?? "<missing>"
            },
            null);
    }
}
