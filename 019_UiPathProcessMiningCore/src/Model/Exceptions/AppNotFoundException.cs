using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.ExceptionHandling;

namespace UiPath.ProcessMining.Core.Model.Exceptions;

/// <summary>
/// No app (or none of its stages) has the id; answers 404 like every NotFoundException.
/// </summary>
public sealed class AppNotFoundException : NotFoundException
{
    public AppNotFoundException(AppId appId) : base(ErrorMessageKeys.InvalidAppId, ("appId", appId.ToString()))
    {
    }
}
