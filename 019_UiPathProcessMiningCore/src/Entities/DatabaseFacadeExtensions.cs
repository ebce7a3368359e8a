using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;

namespace UiPath.ProcessMining.Core.Entities;

/// <summary>
/// Like EF Core's GetService, but answers null instead of throwing when neither EF Core's own
/// services nor the application's hold the service (as in contexts made by the design-time
/// factory).
/// </summary>
public static class DatabaseFacadeExtensions
{
    public static T? TryGetService<T>(this IInfrastructure<IServiceProvider> accessor) where T : class
    {
        var internalServices = accessor.Instance;
        return internalServices.GetService<T>()
            ?? internalServices.GetService<IDbContextOptions>()?.FindExtension<CoreOptionsExtension>()?.ApplicationServiceProvider?.GetService<T>();
    }
}
