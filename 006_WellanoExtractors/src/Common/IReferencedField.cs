namespace Wellano.Extractors.Common
{
    /// <summary>
    /// A field whose values depend on another field, as an amount on its currency key.
    /// </summary>
    public interface IReferencedField
    {
        string Name { get; }

        string ReferenceTableName { get; }

        string ReferenceFieldName { get; }

        /// <summary>
        /// Names the reference for messages to the user.
        /// </summary>
        string CreateGuiReferenceHint();
    }
}
