/*
 * Builds not-found errors through named factory methods. Each one pairs a fixed message with the
 * inner exception that caused it. The constructor is private, so code outside this class can
 * create instances only through these factories.
 */
namespace Wellano.Persistence.Error;

public class NotFoundException : Exception
{
    /// <summary>
    /// Every instance needs an inner exception, so the underlying failure is always kept.
    /// </summary>
    private NotFoundException(string m, Exception inner) : base(m, inner)
    {
    }

    public static NotFoundException UserNotFound(Exception inner)
    {
        return new("The user does not exist.", inner);
    }

    public static NotFoundException ConnectionNotFound(Exception inner)
    {
        return new("The connection does not exist.", inner);
    }

    public static NotFoundException SourceNotFound(Exception inner)
    {
        return new("The source does not exist.", inner);
    }

    public static NotFoundException ExtractionNotFound(Exception inner)
    {
        return new("The extraction does not exist.", inner);
    }

    /// <summary>
    /// The message covers an extraction that exists but has no source information, not only a
    /// missing definition.
    /// </summary>
    public static NotFoundException ExtractionDefinitionNotFound(Exception inner)
    {
        return new("The extraction does not have any source information.", inner);
    }

    public static NotFoundException DestinationSettingsNotFound(Exception inner)
    {
        return new("The destination settings do not exist.", inner);
    }

    public static NotFoundException DestinationNotFound(Exception inner)
    {
        return new("The destination does not exist.", inner);
    }

    public static NotFoundException PrimaryKeysNotFound(Exception inner)
    {
        return new("No primary keys are defined.", inner);
    }

    public static NotFoundException SourcePasswordNotFound(Exception inner)
    {
        return new("The source password does not exist.", inner);
    }

    public static NotFoundException ServerLogNotFound(Exception inner)
    {
        return new("The server log file does not exist.", inner);
    }

    public static NotFoundException PermissionNotFound(Exception inner)
    {
        return new("The permission information does not exist.", inner);
    }

    public static NotFoundException ExtractionStatisticsNotFound(Exception inner)
    {
        // One message covers both cases: the extraction is missing, or it exists without
        // statistics.
        return new("The extraction does not exist or has no statistics.", inner);
    }
}
