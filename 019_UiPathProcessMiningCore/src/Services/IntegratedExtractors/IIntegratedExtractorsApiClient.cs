using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace UiPath.ProcessMining.Core.Services.IntegratedExtractors;


/// <summary>
/// UpdateJobCommand
/// </summary>
internal record UpdateJobCommand (
	string JobName,
	string Source,
	string Destination,
	string Verbosity,
	[JsonProperty("preJob")]
	string PreJob,
	[JsonProperty("dropTable")]
	bool DropTable = true,
	bool Scheduled = false,
	[JsonProperty("enableParallelProcessing")]
	bool EnableParallelProcessing = false,
	[JsonProperty("workerPool")]
	int WorkerPool = 1,
	[JsonProperty("commandTimeout")]
	int CommandTimeout = 600,
	[JsonProperty("insertMode")]
	string InsertMode = "FilesPerBatch",
	[JsonProperty("batchSize")] 
	int BatchSize = 10000);


/// <summary>
/// CreateTaskCommmand
/// </summary>
internal record CreateTaskCommmand (
	string JobName,
	[property: JsonProperty("sqlquery")]
	string Query);


/// <summary>
/// ListTasks
/// </summary>
internal record ListTasksCommand (
	string JobName
	);


/// <summary>
/// DeleteTask
/// </summary>
internal record DeleteTaskCommand(
	string JobName,
	[property: JsonProperty("id")]
	long TaskId);


/// <summary>
/// UpdateTask
/// </summary>
internal record UpdateTaskCommand(
	string JobName,
	[property: JsonProperty("id")]
	long TaskId,
	[property: JsonProperty("sqlquery")]
	string Query);

/// <summary>
/// ExecuteJobCommmand
/// </summary>
internal record ExecuteJobCommmand(
	string JobName,
	bool WaitForResults = false);

/// <summary>
/// GetJobStatusCommmand
/// </summary>
internal record GetJobStatusCommmand(
	string JobId,
	bool PushOnQuery = false);
