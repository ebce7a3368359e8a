namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// Edit versions count up one per edit.
/// </summary>
public readonly partial struct EditVersion
{
    public static EditVersion operator -(EditVersion version, int count) => new(version.Value - count);

    public static EditVersion Max(EditVersion first, EditVersion second) => first.Value >= second.Value ? first : second;

    public static EditVersion operator ++(EditVersion version) => new(version.Value + 1);
}
