/*
 * Checks uploaded BPMN XML by converting it to process-tree JSON through the importer, and stores
 * both the BPMN file and the tree in the "bpmn-models" blob container under a path per stage.
 * CheckBpmnModel and TryImportBpmnModel both go through GetProcessTreeAndResponseFromBpmn, which
 * buffers the input into a memory stream that the import then rewinds and uploads. Deleting and
 * copying list every blob under a stage's prefix; copying moves each matching name from the source
 * stage prefix to the destination stage. A separate method pulls a BPMN file out of an
 * Orchestrator package zip, locating it through the release's entry point.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Rest;
using ProcessMiningTechnology.Bpmn.BpmnImporter;
using System.Text;
using UiPath.PlatformServices.Services;
using UiPath.ProcessMining.Core.Constants;
using UiPath.ProcessMining.Core.Entities;
using UiPath.ProcessMining.Core.Apps;
using UiPath.ProcessMining.Core.ExceptionHandling;
using UiPath.ProcessMining.Core.Model.Bpmn;
using UiPath.ProcessMining.Core.Model.Exceptions;
using UiPath.ProcessMining.Core.Model.Queries;
using UiPath.ProcessMining.Core.Repositories.Stages;
using UiPath.ProcessMining.ErrorReporting;
using UiPath.ProcessMining.Storage;
using UiPath.Orchestrator.Web.ClientV3;
using Task = System.Threading.Tasks.Task;

namespace UiPath.ProcessMining.Core.Services.BpmnModel;

public class BpmnModelService : IBpmnModelService
{
    private readonly IBpmnImporter _bpmnImporter;
    private readonly IBlobStorageAccountHelper _storageAccountHelper;
    private readonly IStageRepository _stageRepository;
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IPlatformUriService _platformUriService;
    private readonly ILogger<BpmnModelService> _logger;
    /// <summary>
    /// Every location built or listed by this class uses this single container; stages are told
    /// apart only by the path prefix.
    /// </summary>
    private const string BpmnModelContainer = "bpmn-models";

    public BpmnModelService(IBpmnImporter bpmnImporter,
        IBlobStorageAccountHelper storageAccountHelper,
        IStageRepository stageRepository,
        IHttpClientFactory httpClientFactory,
        IPlatformUriService platformUriService,
        ILogger<BpmnModelService> logger)
    {
        _bpmnImporter = bpmnImporter;
        _storageAccountHelper = storageAccountHelper;
        _stageRepository = stageRepository;
        _httpClientFactory = httpClientFactory;
        _platformUriService = platformUriService;
        _logger = logger;
    }
    /// <summary>
    /// Without a process id the name is "model.bpmn"; with process id 7 it is "model-7.bpmn". Both
    /// go through StorageConstants.GeneratePath under the stage.
    /// </summary>
    public static BlobLocation BpmnModelBlobLocation(StageId id, ProcessId? processId)
    {
        return new BlobLocation(BpmnModelContainer,
            StorageConstants.GeneratePath(id,
                processId.HasValue ? $"model-{processId.Value}.bpmn" : "model.bpmn"));
    }

    public static BlobLocation ProcessTreeBlobLocation(StageId id, ProcessId? processId, ProcessTreeId? processTreeId)
    {
        // Example: processId 3 with no tree id gives "process-tree-3.json", and processId 3 with
        // tree id 5 gives "process-tree-3-5.json". The last arm is reached only when both are
        // non-null, so the ! is sound there.
        return new BlobLocation(BpmnModelContainer,
            StorageConstants.GeneratePath(id,
                (processId, processTreeId) switch
                {
                    (null, null) => "process-tree.json",
                    (null, _) => $"process-tree-{processTreeId}.json",
                    (_, null) => $"process-tree-{processId}.json",
                    _ => $"process-tree-{processId.Value}-{processTreeId!.Value}.json"
                }));
    }

    /// <summary>
    /// Checks if the BPMN model file is valid
    /// </summary>
    public async Task<BpmnModelCheckResponseDto> CheckBpmnModel(Stream stream, CancellationToken cancellationToken)
    {
        // Only the check result is used; the tree JSON and the buffered stream are discarded.
        var (_, response, _) = await GetProcessTreeAndResponseFromBpmn(stream, cancellationToken);
        return response;
    }

    /// <summary>
    /// Tries to convert the BPMN XML file to a process tree, and if succeed imports it to storage
    /// </summary>
    public async Task<BpmnModelCheckResponseDto> TryImportBpmnModel(
        AppId id,
        StageType stageType,
        Stream stream,
        IAppObjectResolver resolver,
        ProcessId? processId,
        CancellationToken cancellationToken)
    {
        var process = resolver.GetProcess(processId);
        // Only Bpmn and BpmnAnyVariant miners may import. The check runs before any stage lookup
        // or storage work, so other miners fail with a bad request and nothing is written.
        if (process.Miner is not (MinerType.Bpmn or MinerType.BpmnAnyVariant)) throw new BadRequestException(ErrorMessageKeys.NonBpmnMinerType);
        var stageId = await _stageRepository.GetStageIdAsync(id, stageType, cancellationToken);

        // The input stream is read in full here; from now on only the returned memoryStream is
        // used.
        var (processTreeJson, result, memoryStream) = await GetProcessTreeAndResponseFromBpmn(stream, cancellationToken);

        // Even with errors the miner can sometimes work. In this case the process tree is not saved as it is null, but the BPMN model is.
        if (result.HasError && process.Miner == MinerType.Bpmn) return result;

        // Rewinds so the upload reads the buffered BPMN from its first byte.
        memoryStream.Position = 0;

        var bpmnModelLocation = BpmnModelBlobLocation(stageId, processId);
        // For BpmnAnyVariant this runs even when conversion reported errors, so the XML is kept
        // while the tree is not.
        await _storageAccountHelper.UploadDataToBlobStorageAsync(memoryStream, memoryStream.Length, bpmnModelLocation, cancellationToken: cancellationToken);

        // This is the BpmnAnyVariant error case: the BPMN model is already stored and the result
        // goes back with no tree upload.
        if (result.HasError) return result;

        // Passing null as the tree id yields "process-tree.json", or
        // "process-tree-{processId}.json" when a process id is given.
        var processTreeLocation = ProcessTreeBlobLocation(stageId, processId, null);
        // The ! depends on the helper adding an Error-category message whenever the tree is null,
        // which the HasError check above is expected to catch.
        await using var treeStream = new MemoryStream(Encoding.UTF8.GetBytes(processTreeJson!));
        await _storageAccountHelper.UploadDataToBlobStorageAsync(treeStream, treeStream.Length, processTreeLocation, cancellationToken: cancellationToken);

        return result;
    }

    /// <summary>
    /// Delete all BPMN model files of all stages of the app
    /// </summary>
    public async Task DeleteBpmnModelFiles(AppId appId, CancellationToken cancellationToken)
    {
        _logger.LogDebug("Delete bpmn files for appId: {AppId}", appId);

        // Each stage of the app is handled in turn. Blobs are deleted one by one, so a failure
        // partway leaves the remaining files in place.
        var stageIds = await _stageRepository.GetAllAsync(appId, cancellationToken);
        foreach (var stageId in stageIds)
        {
            // GeneratePath with an empty name gives the stage's prefix, so the listing covers
            // every file of that stage in the container, not only models and trees.
            var blobs = await _storageAccountHelper.ListPartitionContents(new BlobLocation(BpmnModelContainer, StorageConstants.GeneratePath(stageId, string.Empty)), cancellationToken);
            foreach (var blob in blobs)
            {
                await _storageAccountHelper.DeleteBlobAsync(blob.Name, BpmnModelContainer, cancellationToken);
            }
        }
    }

    /// <summary>
    /// Copy the BPMN model final results files from source bpmn model stage folder to destination stage bpmn model folder.
    /// BPMN models (xml) and BPMN derived Process Tree json files are added.
    /// </summary>
    public async Task CopyBpmnModelFiles(Stage sourceStage, Stage destStage, CancellationToken cancellationToken)
    {
        // Materialised into a list because GetBlobCopyEntries takes a read-only collection and
        // filters it twice.
        var sourceFiles = (await _storageAccountHelper
            .ListPartitionContents(new BlobLocation(BpmnModelContainer,
                StorageConstants.GeneratePath(sourceStage.Id, string.Empty)), cancellationToken))
            .ToList();
        // Entries are produced lazily and copied one after another, BPMN models first and process
        // trees after them.
        var blobCopyEntries = GetBlobCopyEntries(sourceStage, destStage, sourceFiles);
        foreach (var entry in blobCopyEntries)
        {
            await _storageAccountHelper.CopyBlobAsync(entry.Source, entry.Dest, cancellationToken);
        }
    }

    /// <summary>
    /// Despite the name ProcessName, the first element holds the process-tree JSON, or null when
    /// conversion failed.
    /// </summary>
    public async Task<(string? ProcessName, BpmnModelCheckResponseDto CheckResult, MemoryStream bpmnStream)>
        GetProcessTreeAndResponseFromBpmn(Stream stream, CancellationToken cancellationToken)
    {
        // Buffering lets the importer read the XML and lets the caller upload the same bytes
        // later, even if the source stream cannot seek.
        var memoryStream = new MemoryStream();
        await stream.CopyToAsync(memoryStream, cancellationToken);
        memoryStream.Position = 0;

        // leaveOpen keeps memoryStream usable after the reader is disposed, because the stream is
        // returned to the caller.
        using var reader = new StreamReader(memoryStream, leaveOpen: true);

        try
        {
            var (processTreeJson, messages) = _bpmnImporter.GetProcessTreeDtoFromBpmn(reader);

            var response = new BpmnModelCheckResponseDto(messages);
            // A null tree with no error message would look like a success, so a generic loading
            // error is added to make HasError-based callers stop.
            if (processTreeJson == null && !response.HasError)
            {
                // Add a default error message if the converter did not provide any error message
                response = new BpmnModelCheckResponseDto(response.Messages.Append(
                    new TranslatableMessageDto
                    {
                        Key = ProcessMiningTechnology.Exceptions.UserError.BpmnLoadingError.ToString(),
                        Category = MessageCategory.Error,
                        Details = new Dictionary<string, string>
                        {
                            ["ErrorMessage"] = "Unknown error"
                        }
                    }));
            }

            return (processTreeJson, response, memoryStream);
        }
        catch (InvalidOperationException ex)
        {
            // Only InvalidOperationException from the importer becomes a user-facing error result;
            // any other exception propagates to the caller.
            _logger.LogInformation("Failed to parse BPMN model: {ex}", ex);

            return (null, new BpmnModelCheckResponseDto(new[]
                {
                    new TranslatableMessageDto
                    {
                        // The inner exception's message is preferred in the details when there is
                        // one.
                        Key = ProcessMiningTechnology.Exceptions.UserError.BpmnLoadingError.ToString(),
                        Category = MessageCategory.Error,
                        Details = new Dictionary<string, string>
                        {
                            ["ErrorMessage"] = ex.InnerException?.Message ?? ex.Message
                        }
                    },
                })
                , memoryStream);
        }
        finally
        {
            // Runs on both paths, so the returned stream is always rewound after the importer's
            // read.
            memoryStream.Position = 0;
        }
    }

    /// <summary>
    /// Returns null when the package stream is missing or unreadable, when the entry point file is
    /// absent from the zip, or when an HttpOperationException occurs.
    /// </summary>
    public async Task<Stream?> DownloadBpmnStreamFromOrchestratorAsync(AgenticProcessAppFolderKeyDto maestroAppDetails, TenantId tenantId, OrganizationId orgId, CancellationToken cancellationToken)
    {
        try
        {
            var client = _httpClientFactory.CreateClient("OrchestratorS2SClient");
            try
            {
                client.BaseAddress = _platformUriService.GetOrchestratorUri(orgId.ToString(), tenantId.ToString());
                // The folder header is sent only when a folder key is set; an empty Guid leaves
                // the request without one.
                if (maestroAppDetails.OrchestratorFolderKey != Guid.Empty)
                    client.DefaultRequestHeaders.Add("X-UiPath-FolderKey", maestroAppDetails.OrchestratorFolderKey.ToString());

                var processesClient = new ProcessesClient(new NSwagClientConfig(), client);
                var releasesClient = new ReleasesClient(new NSwagClientConfig(), client);
                // Id is dereferenced with !, so a null Id throws InvalidOperationException, which
                // the catch below does not handle.
                using var releaseResponse = await releasesClient.GetByKeyAsync(maestroAppDetails.Id!.Value, cancellationToken: cancellationToken);

                // The package is requested as "{ProcessKey}:{ProcessVersion}" from the release's
                // feed.
                using var fileResponse = await processesClient.DownloadPackageAsync(
                    releaseResponse.Body.ProcessKey + ":" + releaseResponse.Body.ProcessVersion,
                    releaseResponse.Body.FeedId,
                    cancellationToken: cancellationToken);
                // Anything from '#' on is dropped; for example "/Flow.bpmn#Start" becomes
                // "/Flow.bpmn", and the leading slash is removed below.
                var entryPointIndex = releaseResponse.Body.EntryPointV2.Path.IndexOf('#');
                var fileRelativePath = entryPointIndex != -1
                    ? releaseResponse.Body.EntryPointV2.Path.Substring(0, entryPointIndex)
                    : releaseResponse.Body.EntryPointV2.Path;

                if (fileRelativePath.StartsWith('/'))
                {
                    // Removes the leading slash so the path can match a zip entry name such as
                    // "Flow.bpmn".
                    fileRelativePath = fileRelativePath[1..];
                }

                if (fileResponse.Stream == null || !fileResponse.Stream.CanRead)
                    return null;

                if (fileResponse.Stream.CanSeek)
                    fileResponse.Stream.Seek(0, SeekOrigin.Begin);

                // leaveOpen leaves the response stream to the fileResponse using, which disposes
                // it.
                using var archive = new System.IO.Compression.ZipArchive(fileResponse.Stream, System.IO.Compression.ZipArchiveMode.Read, true);
                var entry = archive.GetEntry(fileRelativePath);
                if (entry == null)
                    return null;

                await using var entryStream = entry.Open();
                // The entry is copied into memory because the entry stream, the archive and the
                // HTTP response are all disposed when the method returns.
                var ms = new MemoryStream();
                await entryStream.CopyToAsync(ms, cancellationToken);
                ms.Seek(0, SeekOrigin.Begin);
                return ms;
            }
            finally
            {
                // The client from the factory is disposed whether the download succeeds, returns
                // null or throws.
                client.Dispose();
            }
        }
        catch (HttpOperationException ex)
        {
            _logger.LogWarning(ex, "Could not download BPMN model from Orchestrator for appId: {AppId}", maestroAppDetails.Id);
            return null;
        }
    }

    private static IEnumerable<(BlobLocation Source, BlobLocation Dest)> GetBlobCopyEntries(
        Stage sourceStage,
        Stage destStage,
        IReadOnlyCollection<BlobInfo> sourceFiles)
    {
        // Assumes each listed name starts with the source stage id and one separator; for a
        // 36-character id, prefixLength is 37, and slicing leaves the file name that GeneratePath
        // then puts under the destination stage.
        var prefixLength = sourceStage.Id.ToString().Length + 1;

        // Only blobs ending in ".bpmn" count as models here.
        var bpmnModels = sourceFiles
            .Where(f => f.Name.EndsWith(".bpmn"))
            .ToList();

        foreach (var bpmnModel in bpmnModels)
        {
            yield return (new BlobLocation(BpmnModelContainer, bpmnModel.Name),
                new BlobLocation(BpmnModelContainer,
                    StorageConstants.GeneratePath(destStage.Id, bpmnModel.Name[prefixLength..])));
        }

        // Trees are names containing "process-tree" and ending in ".json"; blobs that match
        // neither filter are not copied.
        var processTrees = sourceFiles
            .Where(f => f.Name.Contains("process-tree") && f.Name.EndsWith(".json"))
            .ToList();

        foreach (var processTree in processTrees)
        {
            yield return (
                new BlobLocation(BpmnModelContainer, processTree.Name),
                new BlobLocation(BpmnModelContainer,
                    StorageConstants.GeneratePath(destStage.Id, processTree.Name[prefixLength..]))
            );
        }
    }
}
