/*
 * Splits a line at every occurrence of one delimiter char into segments over the line's own array;
 * quotes get no special treatment. The returned list is the same instance on every call and is
 * cleared at the start of each call, so the caller must be done with one result before making the
 * next call.
 */
using System;
using System.Collections.Generic;

namespace Wellano.Common.Encoding
{
    /// <summary>
    /// Scans a line for all delimiters and returns segments for each cell.
    /// </summary>
    public sealed class LineToCells
    {
        private readonly List<ArraySegment<char>> cells = new List<ArraySegment<char>>(64);

        /// <summary>
        /// n delimiters give n + 1 cells: "a,,b" gives "a", "", "b", and "a," gives "a", "". An
        /// empty line or a null array gives no cells at all.
        /// </summary>
        public IList<ArraySegment<char>> SplitDelimiter(ArraySegment<char> line, char delimiter)
        {
            this.cells.Clear();

            var input = line.Array;
            if (0 == line.Count || null == input)
            {
                return this.cells;
            }

            var chunkStart = line.Offset;
            var chunkEnd = checked(chunkStart + line.Count - 1);
            var cellStart = chunkStart;

            for (var chunkIndex = chunkStart; chunkEnd >= chunkIndex; chunkIndex = checked(chunkIndex + 1))
            {
                var item = input[chunkIndex];
                if (item == delimiter)
                {
                    var segment = new ArraySegment<char>(input, cellStart, checked(chunkIndex - cellStart));
                    this.cells.Add(segment);
                    cellStart = checked(chunkIndex + 1);
                }
            }

            if (cellStart <= chunkEnd)
            {
                var segment = new ArraySegment<char>(input, cellStart, checked(chunkEnd - cellStart + 1));
                this.cells.Add(segment);
            }
            else if (cellStart == checked(chunkEnd + 1))
            {
                this.cells.Add(new ArraySegment<char>(input, checked(cellStart - 1), 0));
            }

            return this.cells;
        }
    }
}
