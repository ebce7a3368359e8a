using System;
using System.Collections.Generic;
using System.Text;
using Wellano.Common.Encoding;

namespace Wellano.Common.Csv
{
    /// <summary>
    /// Reads CSV fed in chunks of UTF-8 bytes or characters. A field may be quoted, with "" for a
    /// quote inside it, and may then hold separators and line breaks. Lines end with LF or CR LF;
    /// Lines hands out the lines completed so far, and FinalizeReader completes the last one.
    /// </summary>
    public sealed class CsvLineReader
    {
        private readonly char separator;
        private readonly int maxCells;
        private readonly BytesToChars bytesToChars = new BytesToChars(16384);
        private readonly StringBuilder cell = new StringBuilder();
        private readonly List<string> cells = new List<string>();
        private readonly Queue<string[]> lines = new Queue<string[]>();
        private bool inQuotes;
        private bool afterQuote;
        private bool cellQuoted;

        /// <summary>
        /// A line with more than maxCells cells throws CsvFormatException.
        /// </summary>
        public CsvLineReader(char separator, int maxCells)
        {
            this.separator = separator;
            this.maxCells = maxCells;
        }

        public void Feed(ArraySegment<byte> bytes) => Feed(this.bytesToChars.Decode(bytes));

        public void Feed(char[] chars) => Feed(new ArraySegment<char>(chars));

        public void Feed(ArraySegment<char> chars)
        {
            foreach (var c in chars)
            {
                if (this.inQuotes)
                {
                    if (c == '"') this.inQuotes = false;
                    else this.cell.Append(c);
                    this.afterQuote = c == '"';
                    continue;
                }
                if (c == '"')
                {
                    // A quote right after the closing one is a quote inside the field.
                    if (this.afterQuote) this.cell.Append('"');
                    this.inQuotes = true;
                    this.cellQuoted = true;
                }
                else if (c == this.separator) EndCell();
                else if (c == '\n') EndLine();
                else if (c != '\r') this.cell.Append(c);
                this.afterQuote = false;
            }
        }

        public void FinalizeReader()
        {
            if (this.inQuotes) throw new CsvFormatException("The last field's quote is not closed.");
            if (0 < this.cells.Count || 0 < this.cell.Length || this.cellQuoted) EndLine();
        }

        public IEnumerable<IEnumerable<string>> Lines()
        {
            while (0 < this.lines.Count) yield return this.lines.Dequeue();
        }

        private void EndCell()
        {
            if (this.cells.Count == this.maxCells) throw new CsvFormatException($"A line has more than {this.maxCells} cells.");
            this.cells.Add(this.cell.ToString());
            this.cell.Clear();
            this.cellQuoted = false;
        }

        /// <summary>
        /// An empty line gives no cells.
        /// </summary>
        private void EndLine()
        {
            if (0 < this.cells.Count || 0 < this.cell.Length || this.cellQuoted) EndCell();
            this.lines.Enqueue(this.cells.ToArray());
            this.cells.Clear();
        }
    }
}
