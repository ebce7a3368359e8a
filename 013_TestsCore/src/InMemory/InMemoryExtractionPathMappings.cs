/*
 * In-memory extraction path mappings for tests. Each extraction name maps to a runs mapping
 * (Item1) and a logs mapping (Item2) that list timestamp-named runs, and each name passed to Add
 * or AddWithRun is also appended to Logs. AddWithRun also stores RunStatistics in the shared
 * InMemoryStatisticsStore, which NewStatisticsStore returns, so code under test sees the seeded
 * statistics. NewExtractionStore takes a snapshot of the names present when it is called.
 */
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.PathMappings.Collections;
using Wellano.Persistence.Stores;
using Wellano.Logging;
using System.Collections.Generic;
using System.Linq;

namespace Tests.Core.InMemory;

public class InMemoryExtractionPathMappings : IExtractionPathMappings
{
    public Dictionary<ValidPath, (InMemoryPathMapping<ValidLogPath>, InMemoryPathMapping<ValidLogPath>)> Extractions { get; } = new();
    public InMemoryStatisticsStore StatisticsStore { get; set; } = new InMemoryStatisticsStore();

    private readonly InMemoryDirectoryPathMapping logs = new InMemoryDirectoryPathMapping();
    public IDirectoryPathMapping Logs => logs;

    public void Add(string name, IEnumerable<DateTime> timestamps)
    {
        // Names use a year-month-day date, a literal T, the time with milliseconds and a literal
        // Z, with no time zone conversion.
        var list = timestamps
            .Select(t => t.ToString("yyyyMMddTHHmmss.fffZ"))
            .ToList();

        var runs = new InMemoryPathMapping<ValidLogPath>
        {
            Items = list.Select(ValidLogPath.FromRawName).ToList()
        };
        var logs = new InMemoryPathMapping<ValidLogPath>
        {
            Items = list.Select(ValidLogPath.FromRawName).ToList()
        };

        // Throws ArgumentException for a name already added. Runs and logs get separate lists, so
        // deleting from one leaves the other intact.
        Extractions.Add(ValidPath.FromRawName(name), (runs, logs));
        this.logs.Items.Add(ValidPath.FromRawName(name));
    }

    public void AddWithRun(string name, DateTime timestamp, RunStatistics run)
    {
        var strTs = timestamp.ToString("yyyyMMddTHHmmss.fffZ");

        var item = ValidLogPath.FromRawName(strTs);
        ValidPath extractionName = ValidPath.FromRawName(name);

        // An existing extraction gains the run in both lists. The name is still appended to Logs
        // on every call, including repeats.
        if (Extractions.ContainsKey(extractionName))
        {
            Extractions[extractionName].Item1.Items.Add(item);
            Extractions[extractionName].Item2.Items.Add(item);
        }
        else {
            var runs = new InMemoryPathMapping<ValidLogPath>
            {
                Items = {
                    item
                }
            };
            var logs = new InMemoryPathMapping<ValidLogPath>
            {
                Items = {
                    item
                }
            };

            Extractions.Add(ValidPath.FromRawName(name), (runs, logs));
        }        
        this.logs.Items.Add(ValidPath.FromRawName(name));

        // Adding the same name and timestamp twice throws from Dictionary.Add.
        StatisticsStore.Items.Add(ValidLogPath.FromRawSegments(name, strTs), run);
    }

    public IPathMapping<ValidLogPath> GetLogsPathMapping(ValidPath extractionName)
        => Extractions[extractionName].Item2;

    public IPathMapping<ValidLogPath> GetRunsPathMapping(ValidPath extractionName)
        => Extractions[extractionName].Item1;

    public IStatisticsStore NewStatisticsStore(ILog log)
        => StatisticsStore;

    /// <summary>
    /// The key list is copied here, so the returned store does not see extractions added
    /// afterwards.
    /// </summary>
    public IExtractionGeneralStore NewExtractionStore(ILog log)
        => new InMemoryExtractionGeneralStore(Extractions.Keys.ToList());
}

public class InMemoryPathMapping<T> : IPathMapping<T> 
    where T: ValidPathBase, new()
{
    public string BaseDirectory => string.Empty;
    public List<T> Items { get; init; } = new List<T>();
    
    /// <summary>
    /// Returns a copy, so a caller may Delete entries while enumerating the result.
    /// </summary>
    public IEnumerable<T> GetAllNames(ILog logger)
        => Items.ToList();

    public IEnumerable<T> GetAllNamesRecursive(ILog logger) 
        => Items.ToList();

    public string ToPath(ValidPathBase path)
        => throw new NotImplementedException();

    /// <summary>
    /// List.Remove drops the first element that T's Equals matches, and does nothing when none
    /// matches.
    /// </summary>
    public void Delete(T name)
    {
        Items.Remove(name);
    }

    public IEnumerable<ValidPath> GetBaseNames()
        => throw new NotImplementedException();
}
