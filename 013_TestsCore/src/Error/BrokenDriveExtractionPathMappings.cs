/*
 * Test double for extraction path mappings that keeps everything in memory. Each extraction name
 * maps to a runs mapping (Item1) and a logs mapping (Item2), and both list the same
 * timestamp-named runs. Add and AddWithRun both record the name in Logs. Only AddWithRun also
 * stores RunStatistics in the shared StatisticsStore, which NewStatisticsStore hands back. Its
 * path mappings return their lists directly and throw FileNotFoundException from Delete.
 */
using Wellano.Logging;
using Wellano.Persistence.Core;
using Wellano.Persistence.Monitoring;
using Wellano.Persistence.PathMappings;
using Wellano.Persistence.PathMappings.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Tests.Core.InMemory;

namespace Tests.Core.Error;

public class BrokenDriveExtractionPathMapping : IExtractionPathMappings
{
    public Dictionary<ValidPath, (BrokenDrivePathMapping<ValidLogPath>, BrokenDrivePathMapping<ValidLogPath>)> Extractions { get; } = new();
    public BrokenDriveStatisticsStore StatisticsStore { get; set; } = new BrokenDriveStatisticsStore();

    private readonly InMemoryDirectoryPathMapping logs = new InMemoryDirectoryPathMapping();
    public IDirectoryPathMapping Logs => logs;

    public void Add(string name, IEnumerable<DateTime> timestamps)
    {
        // Each timestamp becomes a name: year, month and day, a literal T, then hours, minutes and
        // seconds, a dot, milliseconds and a literal Z. The DateTime is formatted as given, with
        // no conversion to UTC.
        var list = timestamps
            .Select(t => t.ToString("yyyyMMddTHHmmss.fffZ"))
            .ToList();

        var runs = new BrokenDrivePathMapping<ValidLogPath>
        {
            Items = list.Select(ValidLogPath.FromRawName).ToList()
        };
        var logs = new BrokenDrivePathMapping<ValidLogPath>
        {
            Items = list.Select(ValidLogPath.FromRawName).ToList()
        };

        // Dictionary.Add throws ArgumentException for a name that was already added. The two lists
        // are built separately, so changing one leaves the other as it is.
        Extractions.Add(ValidPath.FromRawName(name), (runs, logs));
        this.logs.Items.Add(ValidPath.FromRawName(name));
    }

    public void AddWithRun(string name, DateTime timestamp, RunStatistics run)
    {
        var strTs = timestamp.ToString("yyyyMMddTHHmmss.fffZ");

        var item = ValidLogPath.FromRawName(strTs);
        ValidPath extractionName = ValidPath.FromRawName(name);

        // A repeated name appends the run to both existing lists, so several runs can be seeded
        // one call at a time. The same ValidLogPath instance goes into both lists.
        if (Extractions.ContainsKey(extractionName))
        {
            Extractions[extractionName].Item1.Items.Add(item);
            Extractions[extractionName].Item2.Items.Add(item);
        }
        else {
            var runs = new BrokenDrivePathMapping<ValidLogPath>
            {
                Items = {
                    item
                }
            };
            var logs = new BrokenDrivePathMapping<ValidLogPath>
            {
                Items = {
                    item
                }
            };

            Extractions.Add(ValidPath.FromRawName(name), (runs, logs));
        }        
        this.logs.Items.Add(ValidPath.FromRawName(name));

        // The key combines the name and the formatted timestamp, so adding the same pair twice
        // throws from Dictionary.Add.
        StatisticsStore.Items.Add(ValidLogPath.FromRawSegments(name, strTs), run);
    }

    public IPathMapping<ValidLogPath> GetLogsPathMapping(ValidPath extractionName)
        => Extractions[extractionName].Item2;

    public IPathMapping<ValidLogPath> GetRunsPathMapping(ValidPath extractionName)
        => Extractions[extractionName].Item1;

    public IStatisticsStore NewStatisticsStore(ILog log)
        => StatisticsStore;
}

public class BrokenDrivePathMapping<T> : IPathMapping<T> 
    where T: ValidPathBase, new()
{
    public string BaseDirectory => string.Empty;
    public List<T> Items { get; init; } = new List<T>();
    
    /// <summary>
    /// Returns the Items list itself, so later changes to Items show through to the caller.
    /// </summary>
    public IEnumerable<T> GetAllNames(ILog logger)
        => Items;

    public IEnumerable<T> GetAllNamesRecursive(ILog logger) 
        => Items;

    public string ToPath(ValidPathBase path)
        => throw new NotImplementedException();

    public void Delete(T name)
    {
        throw new FileNotFoundException();
    }

    public IEnumerable<ValidPath> GetBaseNames()
        => throw new NotImplementedException();
}
