using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Internal;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using UiPath.ProcessMining.Core.Entities;
// ReSharper disable SuspiciousTypeConversion.Global

namespace UiPath.ProcessMining.Core.Migrations;

/// <summary>
/// Custom IMigrationsAssembly that supports data migrations.
/// </summary>
public class DataMigrationsAssembly : MigrationsAssembly
{
    private readonly IServiceProvider? _applicationServiceProvider;

    public DataMigrationsAssembly(
        ICurrentDbContext currentContext,
        IDbContextOptions options,
        IMigrationsIdGenerator idGenerator,
        IDiagnosticsLogger<DbLoggerCategory.Migrations> logger)
        : base(currentContext, options, idGenerator, logger)
    {
        // The application's provider is preferred so data migrations get the real services; it is
        // absent when the context was built without one.
        _applicationServiceProvider = options.FindExtension<CoreOptionsExtension>()?.ApplicationServiceProvider;

        // in case no ApplicationServiceProvider is specified (e.g. by the dbcontext cmdline tool)
        // construct our own service provider so we can at least have DI in data migrations while supplying service
        // placeholders
        if (_applicationServiceProvider is null)
        {
            var services = new ServiceCollection();
            services.AddLogging();
            services.AddSingleton((MetadataDbContext)currentContext.Context); // the service provider does not know about the current context
            services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
            // An uninitialized client only lets ActivatorUtilities satisfy the constructor;
            // calling it would fail, since no constructor ran.
            services.AddSingleton<k8s.IKubernetes>((k8s.IKubernetes)RuntimeHelpers.GetUninitializedObject(typeof(k8s.Kubernetes)));
            _applicationServiceProvider = services.BuildServiceProvider();
        }
    }

    public override Migration CreateMigration(TypeInfo migrationClass, string? activeProvider)
    {
        // Only direct subclasses of DataMigrationStep are built through DI; a class deriving from
        // an intermediate subclass falls to the base path.
        if (migrationClass.BaseType != typeof(DataMigrationStep))
        {
            return base.CreateMigration(migrationClass, activeProvider);
        }
        else
        {
            // Constructor arguments are resolved from the service provider, so every data
            // migration constructor parameter must be registered there.
            Migration migration = (Migration)ActivatorUtilities.CreateInstance(_applicationServiceProvider!, migrationClass.AsType());
            migration.ActiveProvider = activeProvider;
            return migration;
        }
    }
}
