/*
 * Reads a cached result set. LoadAsync parses a JSON index from the inner stream that names each
 * gzip-compressed CSV part file and its row count. GetParts then loads those files lazily, one
 * task per part, into result tables. LoadAsync must finish before GetParts is enumerated, because
 * only ReadJson fills the part list and RowsCount. Writing the JSON throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Wellano.Common.Csv;
using Wellano.Extractors.Common;
using Wellano.Json;
using Wellano.Logging;

namespace Wellano.Runtime.ResultCache
{
    public class SharedCacheHandle : CacheHandle
    {
        /// <summary>
        /// Sum of the row counts of all parts, set by ReadJson. For parts of 3 and 5 rows it is 8,
        /// and a sum past int.MaxValue throws OverflowException.
        /// </summary>
        public int RowsCount { get; private set; }

        public SharedCacheHandle(Stream inner, ILog log) : base(inner, log.WithSource(nameof(SharedCacheHandle)))
        {
        }

        public Task LoadAsync()
        {
            var jsonReader = new JsonReader(new StreamReader(inner));
            // Parsing runs synchronously. A false result from ReadJson, meaning the stream did not
            // begin with an object, becomes a faulted task rather than a thrown exception.
            return ReadJson(jsonReader) ? Task.CompletedTask : Task.FromException(new JsonException("Could not parse cache entry information JSON."));
        }

        public IEnumerable<Task<IResultTable>> GetParts(ResultColumn[] resultColumns, CancellationToken cancellationToken)
        {
            // Because this is an iterator, nothing here runs, not even this log line, until the
            // caller starts enumerating. Each yielded task begins loading its part as soon as it
            // is produced.
            log.Debug($"Cache consists of {parts.Count} parts.");

            if (RowsCount == 0) yield break;

            foreach (var info in parts)
            {
                log.Debug($"Loading data for part {info.name} expecting {info.rows} Rows.");
                yield return LoadTableFromCacheAsync(info, resultColumns, cancellationToken);
            }
        }

        private async Task<IResultTable> LoadTableFromCacheAsync(CachePartInfo info, IList<ResultColumn> resultColumns, CancellationToken ct)
        {
            using var fileStream = new FileStream(info.name, FileMode.Open, FileAccess.Read, FileShare.Read);
            using var gzipStream = new GZipStream(fileStream, CompressionMode.Decompress);

            log.Debug($"Part {info.name} opened.");

            var buffer = new byte[1024 * 16];
            var reader = new CsvLineReader(',', resultColumns.Count);
            var rows = new List<string[]>(info.rows);

            int n;
            do
            {
                n = await gzipStream.ReadAsync(buffer, 0, buffer.Length, ct);

                // A read of 0 bytes marks the end of the stream, so the reader is finalized to
                // release a last line that had no terminator.
                if (0 < n)
                    reader.Feed(new ArraySegment<byte>(buffer, 0, n));
                else
                    reader.FinalizeReader();

                foreach (var line in reader.Lines())
                {
                    var elements = line.ToArray();

                    if (elements.Length == 0) continue;

                    rows.Add(elements);
                }
            } while (0 < n);

            // The part must hold exactly the row count from the index, with empty lines not
            // counted. A part of 100 expected rows that decodes to 99 fails here.
            if (rows.Count != info.rows)
                throw new Exception("Error while loading cache data. Could not read the expected number of rows.");

            rows.TrimExcess();

            log.Debug($"Part {info.name} processed.");

            return new ResultCacheResultTable(rows, resultColumns);
        }

        public override bool ReadJson(JsonReader reader)
        {
            if (!reader.ReadObjectStart())
            {
                return false;
            }

            for (; ; )
            {
                var name = reader.ReadName();
                if (name == null)
                    break;

                if (name.Equals("parts", StringComparison.Ordinal))
                {
                    reader.ReadArrayStart();

                    while (reader.ReadObjectStart())
                    {
                        var part_name = string.Empty;
                        var part_rows = -1;

                        for (; ; )
                        {
                            var child_name = reader.ReadName();
                            if (child_name == null)
                                break;

                            switch (child_name)
                            {
                                case "name":
                                    part_name = reader.ReadString();
                                    continue;
                                case "rows":
                                    part_rows = reader.ReadInt32();
                                    continue;
                            }
                        }

                        // A part without a name, or without a row count, keeps its empty or -1
                        // default and is rejected.
                        if (part_name.Length == 0 || part_rows < 0)
                            throw new JsonException("Information of cache entry part is incomplete.");

                        parts.Add(new CachePartInfo(part_name, part_rows));
                    }
                }
            }

            RowsCount = parts.Select(i => i.rows).Aggregate(0, (total, current) => checked(total + current));

            return true;
        }

        public override void WriteJson(JsonWriter writer)
        {
            throw new InvalidOperationException();
        }
    }
}
