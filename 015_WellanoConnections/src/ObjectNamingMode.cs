/*
 * Choices for how an object gets its name; None is zero.
 */
namespace Wellano.Connections
{
    public enum ObjectNamingMode
    {
        None = 0,
        Custom = 1,
        SAPObject = 2,
        ExtractionName = 3,
        FullyQualifiedExtractionName = 4
    }
}
