/*
 * Encodes a body in HTTP chunked transfer coding. Payload parts are regrouped through a
 * WriteBuffer into chunks, and each chunk is emitted as its size in hex, CRLF, the data, CRLF.
 * Flush emits the buffered remainder and then the terminating zero chunk. After that the generator
 * throws on further chunks, so each instance serves one body and Flush must come last.
 */
using System.Text;
using Wellano.Common;
using Wellano.Common.Encoding;
using Wellano.SyntacticSugar;

namespace Wellano.Web;

public class HttpChunkGenerator
{
  private readonly Utf8NoPreamble utf8NoPreamble = Utf8NoPreamble.Instance;
  private readonly WriteBuffer writeBuffer;
  private          bool zeroChunkWritten;

  private static readonly ArraySegment<byte> ZeroChunk = Encoding.UTF8.GetBytes("0\r\n\r\n").AsSegment();


  public HttpChunkGenerator(int chunkSize = 8192)
  {
    this.writeBuffer = new WriteBuffer(chunkSize);
  }

  public IEnumerable<ArraySegment<byte>> GetChunked(ArraySegment<byte> payloadPart)
  {
    foreach (var chunk in this.writeBuffer.SplitOrCollect(payloadPart))
    {
      foreach (var response in MakeChunk(chunk))
      {
        yield return response;
      }
    }
  }

  public IEnumerable<ArraySegment<byte>> GetChunked(IEnumerable<ArraySegment<byte>> payload)
  {
    foreach (var payloadPart in payload)
    {
      foreach (var response in GetChunked(payloadPart))
      {
        yield return response;
      }
    }
  }

  private IEnumerable<ArraySegment<byte>> MakeChunk(ArraySegment<byte> chunk)
  {
    if (this.zeroChunkWritten)
      throw new InvalidOperationException("The chunk generator must not be called again after writing the termination chunk.");

    // An empty chunk is taken as the end of the body and is written as the fixed terminator.
    if (chunk.Count == 0)
    {
      yield return ZeroChunk;
      // Because iterators run lazily, the flag is set only after the consumer moves past
      // ZeroChunk.
      this.zeroChunkWritten = true;
      yield break;
    }
    // The size is written in uppercase hex with no prefix: a 300-byte chunk gives "12C".
    yield return new ArraySegment<byte>(utf8NoPreamble.GetBytes(chunk.Count.ToString("X")));
    yield return HttpConstants.LineBreak;
    yield return chunk;
    yield return HttpConstants.LineBreak;
  }

  public IEnumerable<ArraySegment<byte>> Flush()
  {
    var rest = this.writeBuffer.Flush();
    if (0 < rest.Count)
    {
      foreach (var chunk in MakeChunk(rest))
      {
        yield return chunk;
      }
    }
    // Send termination chunk
    foreach (var end in MakeChunk(new ArraySegment<byte>(Array.Empty<byte>())))
    {
      yield return end;
    }
  }
}
