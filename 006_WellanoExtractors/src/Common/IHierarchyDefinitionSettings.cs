namespace Wellano.Extractors.Common
{
    /// <summary>
    /// How a hierarchy extraction lays out its result.
    /// </summary>
    public interface IHierarchyDefinitionSettings
    {
        HierarchyNaturalSettings NaturalSettings { get; }

        /// <summary>
        /// Adds the link and row columns.
        /// </summary>
        bool EnableLinkAndRowColumn { get; }

        /// <summary>
        /// Node texts are read and used in place of names.
        /// </summary>
        bool FetchesText { get; }
    }
}
