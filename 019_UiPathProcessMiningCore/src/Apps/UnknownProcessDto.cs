/*
 * Constructing this type always throws a BadRequestException for an unsupported process type.
 */
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Exceptions;

namespace UiPath.ProcessMining.Core.Apps;
public class UnknownProcessDto
{
    public UnknownProcessDto()
        => throw new BadRequestException(ErrorMessageKeys.UnsupportedProcessType);
}
