/*
 * Tracks one run's start time, state, duration, row count, owning process id, related paths, SAP
 * details and license number, and persists them as a JSON object. A run starts as Running through
 * the short constructors, and SetFinished or SetKilled later moves it to a final state. The
 * private State setter clears the process id whenever a finished or cancelled state is set.
 * Duration is computed live while the run is Running and stored at finish. ReadJson and WriteJson
 * share key names taken from the field names, so the two must change together.
 */
using System.Diagnostics;
using Wellano.Common.Helper;
using Wellano.Json;
using Wellano.Persistence.Core;
using Wellano.SyntacticSugar;

namespace Wellano.Persistence.Monitoring;
public sealed record RunStatistics : IJsonSerializable
{
    /// <summary>
    /// Null until set by a constructor or the StartedAt setter; the StartedAt getter throws while
    /// it is null.
    /// </summary>
    private DateTime? startedAt;
    private RunState? state;
    private TimeSpan? duration;
    private int? rowsCount;
    private int? processId;
    private DateTime? webLog;
    private ValidPath? sourceName;
    private ValidPath? destinationName;
    private ValidPath? extractionName;
    private SapStatistics? sapStatistics;
    private string? licenseNumber;

    public RunStatistics() { }

    /// <summary>
    /// Stores every value as given: unlike the shorter constructors, it neither converts startedAt
    /// to UTC nor forces the state to Running.
    /// </summary>
    public RunStatistics(DateTime? startedAt, RunState? state, TimeSpan? duration, int? rowsCount, int? processId, DateTime? webLog, ValidPath? extractionName,
         ValidPath? destinationName, ValidPath? sourceName, SapStatistics? sapStatistics, string? licenseNumber)
    {
        this.startedAt = startedAt;
        this.state = state;
        this.duration = duration;
        this.rowsCount = rowsCount;
        this.processId = processId;
        this.webLog = webLog;
        this.extractionName = extractionName;
        this.sourceName = sourceName;
        this.destinationName = destinationName;
        this.sapStatistics = sapStatistics;
        this.licenseNumber = licenseNumber;
    }

    public RunStatistics(DateTime startedAt, int? pId, DateTime? webLogTimeStamp, ValidPath extractionName, ValidPath destinationName, ValidPath sourceName)
    {
        // Converted to UTC because Duration and SetFinished subtract it from DateTime.UtcNow.
        this.startedAt = startedAt.ToUniversalTime();
        state = RunState.Running;

        processId = pId;
        webLog = webLogTimeStamp;
        this.extractionName = extractionName;
        this.sourceName = sourceName;
        this.destinationName = destinationName;
    }

    public RunStatistics(DateTime startedAt, int? pId, DateTime? webLogTimeStamp)
    {
        this.startedAt = startedAt.ToUniversalTime();
        state = RunState.Running;

        processId = pId;
        webLog = webLogTimeStamp;
    }

    #region Properties

    public DateTime StartedAt
    {
        get => startedAt ?? throw new InvalidDataException("StartedAt information is not available.");
        set => startedAt = value;
    }

    public TimeSpan Duration
    {
        get
        {
            // A stored duration wins. Otherwise a run that is not Running reports zero, and a
            // running one reports the time since start: started 10:00 UTC and read at 10:05 UTC
            // gives 5 minutes. A Running state with startedAt unset makes StartedAt throw here.
            return duration ?? (State != RunState.Running ? TimeSpan.Zero : DateTime.UtcNow - StartedAt);
        }
    }

    public RunState State
    {
        // A null state yields the enum's default value.
        get => state.GetValueOrDefault();
        private set
        {
            // Finished or cancelled runs drop their process id, so GetProcess returns null
            // afterwards.
            if (value is RunState.FinishedNoErrors or RunState.FinishedErrors or RunState.Cancelled)
                processId = null;
            else if (value is RunState.Unknown)
            {
                // Unknown is kept as a null field rather than as a stored value.
                state = null;
                return;
            }

            state = value;
        }
    }

    /// <summary>
    /// Reads the field rather than State, so a null state counts as not finished.
    /// </summary>
    public bool IsFinished => state is RunState.FinishedNoErrors or RunState.FinishedErrors or RunState.Cancelled;

    public int RowsCount
    {
        get => rowsCount.GetValueOrDefault();
        // Zero is stored as null, so WriteJson passes null for it and the getter still returns 0.
        set => rowsCount = value != 0 ? value : null;
    }

    public DateTime? WebLogTimeStamp { get => webLog; set => webLog = value; }
    public ValidPath? DestinationName { get => destinationName; set => destinationName = value; }
    public ValidPath? ExtractionName { get => extractionName; set => extractionName = value; }
    public ValidPath? SourceName { get => sourceName; set => sourceName = value; }
    public SapStatistics? SapStatistics { get => sapStatistics; set => sapStatistics = value; }
    public string? LicenseNumber { get => licenseNumber; set => licenseNumber = value; }

    #endregion Properties

    #region Methods

    public Process? GetProcess()
    {
        // Null is returned when no id is held, or when GetProcessById throws ArgumentException
        // because no process with that id is running.
        if (processId == null)
            return null;
        try
        {
            return Process.GetProcessById(processId.Value);
        }
        catch (ArgumentException)
        {
            return null;
        }
    }

    public static RunStatistics NewFakeRunForServerLogViewer()
    {
        // StartedAt stays unset here, so its getter throws on this instance, while Duration
        // returns zero because the state is not Running.
        return new RunStatistics() { State = RunState.NotAvailable };
    }

    public static RunStatistics FromLegacyData(DateTime timestamp, RunState state, int rowsCount)
    {
        // The State and RowsCount setters run after the running-state constructor, so a finished
        // legacy state clears the process id and a zero count becomes null; duration stays null.
        return new RunStatistics(timestamp, null, null, null, null, null) { State = state, RowsCount = rowsCount };
    }

    public bool SetFinished(RunState newState)
    {
        // Returns false without changes when already finished, so the first final state and its
        // duration are kept.
        if (IsFinished) return false;
        duration = DateTime.UtcNow - StartedAt;

        if (TimeSpan.Zero > duration) // might be due to daylight savings or time adjustment ... forget duration then
        {
            // With duration null, the Duration getter reports zero once the state is no longer
            // Running.
            duration = null;
        }

        // Assigned through the setter so that finished states also drop the process id.
        State = newState;

        return true;
    }

    public void SetLicense(string number)
    {
        licenseNumber = number;
    }

    public void SetSapStatistics(SapStatistics stats)
    {
        sapStatistics = stats;
    }

    #region IJsonSerializable impl

    public void SetKilled()
    {
        // Sets the final state without storing a duration or checking IsFinished, so Duration then
        // reports zero unless a duration was stored earlier.
        State = RunState.FinishedErrors;
    }


    public bool ReadJson(JsonReader reader)
    {
        Guard.IsNotNull(reader, nameof(reader));

        // Returns false when the reader is not at an object start. Otherwise name/value pairs are
        // read until ReadName yields no string, and unknown keys are skipped.
        if (!reader.ReadObjectStart())
            return false;

        while (reader.ReadName() is string name)
        {
            switch (name)
            {
                case "duration":
                    duration = reader.ReadDuration();
                    break;

                case "rowsCount":
                    RowsCount = reader.ReadInt32();
                    break;

                case "state":
                    // Goes through the setter, so Unknown becomes null and a finished state clears
                    // any processId read before it.
                    State = reader.ReadEnum<RunState>();
                    break;

                case "processId":
                    processId = reader.ReadInt32();
                    break;

                case "webLogTimestamp":
                    webLog = reader.ReadString().AsUtcFromUtc();
                    break;

                case "destinationName":
                    // The stored path string is split into raw segments at each backslash.
                    destinationName = ValidPath.FromRawSegments(reader.ReadString().Split(@"\"));
                    break;

                case "extractionName":
                    extractionName = ValidPath.FromRawSegments(reader.ReadString().Split(@"\"));
                    break;

                case "sourceName":
                    sourceName = ValidPath.FromRawSegments(reader.ReadString().Split(@"\"));
                    break;

                case "sapStatistics":
                    sapStatistics = reader.ReadObject<SapStatistics>();
                    break;

                case "licenseNumber":
                    licenseNumber = reader.ReadString();
                    break;

                default:
                    reader.Skip();
                    break;
            }
        }

        // No key maps to startedAt, so StartedAt stays unset after reading unless it is assigned
        // through its setter.
        return true;
    }

    public void WriteJson(JsonWriter writer)
    {
        Guard.IsNotNull(writer, nameof(writer));

        writer.WriteObjectStart();

        // Keys come from the field names via nameof and must match the ReadJson cases;
        // "webLogTimestamp" is spelled out because the field is named webLog.
        writer.WriteDuration(nameof(duration), duration);
        writer.Write(nameof(rowsCount), rowsCount);
        writer.Write(nameof(state), state);
        writer.Write(nameof(processId), processId);

        writer.Write("webLogTimestamp", WebLogTimeStamp?.AsWebUtcString());

        writer.Write(nameof(extractionName), extractionName?.ToStringPath());
        writer.Write(nameof(destinationName), destinationName?.ToStringPath());
        writer.Write(nameof(sourceName), sourceName?.ToStringPath());
        writer.Write(nameof(sapStatistics), sapStatistics);
        writer.Write(nameof(licenseNumber), licenseNumber);
        writer.WriteObjectEnd();
    }

    #endregion IJsonSerializable impl
    #endregion Methods
}
