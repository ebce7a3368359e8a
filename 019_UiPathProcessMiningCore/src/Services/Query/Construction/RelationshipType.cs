namespace UiPath.ProcessMining.Core.Services.Query.Construction;

/// <summary>
/// Direction of a join relationship.
/// </summary>
public enum RelationshipType
{
    /// <summary>
    ///     Relationship that can draw multiple values with a single unique key. Many-to-one.
    /// </summary>
    ManyToOne,

    /// <summary>
    ///     One-to-many relationshipt o values with multiple unique keys. One-to-many.
    /// </summary>
    OneToMany
}
