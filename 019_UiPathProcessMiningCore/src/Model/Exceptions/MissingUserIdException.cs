using UiPath.ProcessMining.Core.ExceptionHandling;


namespace UiPath.ProcessMining.Core.Model.Exceptions;

/// <summary>
/// Represents a missing user id error in a http header.
/// </summary>
public class MissingUserIdException : CustomException
{
    /// <summary>
    /// Creates a missing user id error in a http header.
    /// </summary>
    /// <param name="errorMessageKeys"><see cref="ErrorMessageKeys"/></param>
    public MissingUserIdException(ErrorMessageKeys errorMessageKeys) : base(errorMessageKeys, Array.Empty<(string, string)>())
    {
    }
}
