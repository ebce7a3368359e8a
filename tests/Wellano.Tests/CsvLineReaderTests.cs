using System;
using System.Linq;
using System.Text;
using Wellano.Common.Csv;

namespace Wellano.Tests;

public class CsvLineReaderTests
{
    [Fact]
    public void QuotedFieldsSpanChunksAndTheLastLineNeedsFinalizing()
    {
        // The second argument caps a line at 3 fields; the four-field line fed at the end is
        // rejected.
        var reader = new CsvLineReader(',', 3);
        var bytes = Encoding.UTF8.GetBytes("a,\"b,\"\"c\r\nd\",é\r\n\n\"\",x,");
        // Splits inside the quoted field and inside the two bytes of 'é'.
        foreach (var (start, end) in new[] { (0, 5), (5, 14), (14, bytes.Length) })
            reader.Feed(new ArraySegment<byte>(bytes, start, end - start));
        // The last line has no line break, so it only appears after FinalizeReader.
        var lines = reader.Lines().Select(l => l.ToArray()).ToList();
        reader.FinalizeReader();
        lines.AddRange(reader.Lines().Select(l => l.ToArray()));

        // A bare line break gives a line with no fields, while "" gives an empty first field.
        Assert.Equal(new[] { new[] { "a", "b,\"c\r\nd", "é" }, new string[0], new[] { "", "x", "" } }, lines);
        Assert.Throws<CsvFormatException>(() => reader.Feed("1,2,3,4\n".ToCharArray()));
    }
}
