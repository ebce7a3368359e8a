/*
 * A mutable record that holds one stage's state: its app, type and status, connection and dataset
 * identifiers, pointers to the successful and latest ingestion and extraction, and three child
 * collections. Each property reads or writes its private backing field directly, with no checks.
 * The collections are created once in the constructor and exposed by reference. Because it is a
 * record, the generated equality compares every field, and for the collections it compares
 * references.
 */
using System.Diagnostics.CodeAnalysis;
using UiPath.ProcessMining.Core.Model.Bpmn;
using UiPath.ProcessMining.Core.Model.DataPipeline;
using UiPath.ProcessMining.Core.Model.Entities;
using UiPath.ProcessMining.Core.Services.Query.Services.MaterializationDetails;

namespace UiPath.ProcessMining.Core.Entities;

public record Stage : IEntityWithId<StageId>
{
    private readonly StageId _id;
    private AppId _appId;
    private StageType _stageType;
    private Apps.AppStatus _status;
    private string _sasUri;
    private string _appSecret = null;
    private ProcessApp? _app=null;
    /// <summary>
    /// ProjectLocation reads as an empty string, not null, until it is assigned.
    /// </summary>
    private string? _projectLocation = string.Empty;
    private readonly ICollection<Ingestion> _ingestions;
    private Model.DataPipeline.DatasetId? _datasetId;
    private DatasinkId? _dbtDatasinkId;
    private DatabaseColumnsDto? _dbtDatabaseColumns;
    private ConnectionId? _sourceConnectionId;
    private ConnectionId? _targetConnectionId;
    /// <summary>
    /// Each identifier is stored apart from its matching object below. Setting
    /// SuccessfulIngestionId does not change SuccessfulIngestion, or the reverse, so callers must
    /// keep each pair in step.
    /// </summary>
    private IngestionId? _successfulIngestionId;
    private ExtractionId? _lastExtractionId;
    private IngestionId? _lastIngestionId;
    private Ingestion? _successfulIngestion;
    private Ingestion? _lastIngestion;
    private Extraction? _lastExtraction;
    private string _dataSourceArgument;
    /// <summary>
    /// Defaults to 0 until it is assigned.
    /// </summary>
    private long _transactionsETag;
    private string _latestAppliedMapping;
    private ProcessTreeId? _processTreeId;
    private readonly ICollection<FilterCollection> _filterCollections;
    private readonly ICollection<Extraction> _extractions;

    public Stage()
    {
        // A HashSet drops an item it judges equal to one already present, and it does not keep
        // insertion order.
        _ingestions = new HashSet<Ingestion>();
        _extractions = new HashSet<Extraction>();
        _filterCollections = new HashSet<FilterCollection>();
    }

    /// <summary>
    /// Init-only, so the id can be set only in an object initializer or a with-expression. A
    /// with-copy copies the readonly collection fields as references, so the copy and the original
    /// share the same sets.
    /// </summary>
    public StageId Id { get => _id; init => _id = value; }

    public AppId AppId { get => _appId; set => _appId = value; }

    public StageType StageType { get => _stageType; set => _stageType = value; }

    public Apps.AppStatus Status { get => _status; set => _status = value; }

    public string? SasUri { get => _sasUri; set => _sasUri = value; }

    public string? AppSecret { get => _appSecret; set => _appSecret = value; }

    public ProcessApp? App { get => _app; set=>_app = value; }

    public string? ProjectLocation { get => _projectLocation; set => _projectLocation = value; }
    
    /// <summary>
    /// There is no setter, so the set cannot be replaced. Callers add to it and remove from it in
    /// place.
    /// </summary>
    public ICollection<Ingestion> Ingestions => _ingestions;

    public IngestionId? SuccessfulIngestionId { get => _successfulIngestionId; set => _successfulIngestionId = value; }

    public IngestionId? LastIngestionId { get => _lastIngestionId; set => _lastIngestionId = value; }

    public Ingestion? SuccessfulIngestion { get => _successfulIngestion; set => _successfulIngestion = value; }

    public Ingestion? LastIngestion { get => _lastIngestion; set => _lastIngestion = value; }

    public string? DataSourceArgument { get => _dataSourceArgument; set => _dataSourceArgument = value; }

    public Model.DataPipeline.DatasetId? DatasetId { get => _datasetId; set => _datasetId = value; }

    public DatabaseColumnsDto? DbtDatabaseColumns { get => _dbtDatabaseColumns; set => _dbtDatabaseColumns = value; }

    public DatasinkId? DbtDatasinkId { get => _dbtDatasinkId; set => _dbtDatasinkId = value; }

    public ConnectionId? SourceConnectionId { get => _sourceConnectionId; set => _sourceConnectionId = value; }

    public ConnectionId? TargetConnectionId { get => _targetConnectionId; set => _targetConnectionId = value; }

    public ExtractionId? LastExtractionId { get => _lastExtractionId; set => _lastExtractionId = value; }

    public Extraction? LastExtraction { get => _lastExtraction; set => _lastExtraction = value; }

    public long TransactionsETag { get => _transactionsETag; set => _transactionsETag = value; }
    
    public string? LatestAppliedMapping { get => _latestAppliedMapping; set => _latestAppliedMapping = value; }

    public ProcessTreeId? ProcessTreeId { get => _processTreeId; set => _processTreeId = value; }

    /// <summary>
    /// Like Ingestions, this is mutated in place.
    /// </summary>
    public ICollection<FilterCollection> FilterCollections => _filterCollections;
    
    public ICollection<Extraction> Extractions => _extractions;
}
