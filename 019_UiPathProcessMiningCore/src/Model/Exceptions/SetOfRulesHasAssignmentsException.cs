using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

/// <summary>
/// A set of rules that users are still assigned to cannot be deleted; answered as HTTP 400.
/// </summary>
public sealed class SetOfRulesHasAssignmentsException : BadRequestException
{
    public SetOfRulesHasAssignmentsException() : base(ErrorMessageKeys.SetOfRulesHasAssignments)
    {
    }
}
