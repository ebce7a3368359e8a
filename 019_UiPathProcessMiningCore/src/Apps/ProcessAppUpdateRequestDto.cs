/*
 * Init-only request record carrying a process app's name and description, both defaulting to empty
 * strings.
 */
namespace UiPath.ProcessMining.Core.Apps;

public record ProcessAppUpdateRequestDto  
{
    public string Name { get; init; } = string.Empty;

    public string Description { get; init; } = string.Empty;
}
