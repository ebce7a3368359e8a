// Stands in for the Process Mining cloud (its agent connection API) and its token service, as the
// on-premises agent (001) calls them. Start: dotnet run --project stubs/ProcessMiningCloud -- --urls http://127.0.0.1:5080
ProcessMiningCloud.CloudApp.Build(args).Run();
