/*
 * Splits a stream of byte chunks into CRLF-terminated lines, which are returned without the CRLF.
 * An unfinished line is carried over to the next Lines call in an internal buffer, and a bare LF
 * stays inside its line. Lines is lazy and keeps its position in fields, so Destroy, called after
 * enumeration, returns whatever was not emitted.
 */
using Wellano.Io;

namespace Tests.Core.Ringbuffer;

public class DataReader
{
    private DynSizeBuffer<byte> buffer;
    private ReadOnlyMemory<byte> current;
    private int ptr;

    public DataReader()
    {
        this.buffer = new DynSizeBuffer<byte>(65535);
    }

    public IEnumerable<ReadOnlyMemory<byte>> Lines(ReadOnlyMemory<byte> data)
    {
        if (data.IsEmpty)
            yield break;
        // Position and chunk are set only once enumeration begins. An empty chunk leaves both as
        // the previous call left them.
        this.ptr = 0;
        this.current = data;

        while (this.ptr < data.Length)
        {
            var local = data.Span[this.ptr..];
            int idx = local.IndexOf((byte)10);
            if (idx == -1)
            {
                buffer.PushSlice(local);
                this.ptr = data.Length;
                yield break;
            }
            else
            {
                switch ((idx, buffer.Count))
                {
                    case (0, 0):
                        buffer.Push((byte)10);
                        this.ptr += 1;
                        break;
                    case (0, _):
                        // A CR left at the end of the previous chunk, followed by this leading LF,
                        // ends the pending line. The buffer is cleared only after the caller asks
                        // for the next line.
                        if (this.buffer.Inner[^1] == (byte)13)
                        {
                            var buf = this.buffer.GetInner()[(0..^1)];
                            this.ptr += 1;
                            yield return buf;
                            this.buffer.Clear();
                            break;
                        }
                        buffer.Push((byte)10);
                        this.ptr += 1;
                        break;
                    case (_, 0):
                        // Fast path: a whole line inside this chunk comes back as a slice of data.
                        // For example, chunk "ab\r\ncd" yields "ab" and buffers "cd". A next chunk
                        // "\r\nx" then yields "cd" through the default case and buffers "x".
                        if (local[idx - 1] == 13)
                        {
                            var buf = data[this.ptr..(this.ptr + idx - 1)];
                            this.ptr += idx + 1;
                            yield return buf;
                            continue;
                        }
                        goto default;
                    default:
                        if (local[idx - 1] == 13)
                        {
                            this.buffer.PushSlice(local[0..(idx - 1)]);
                            var buf = this.buffer.GetInner();
                            this.ptr += idx + 1;
                            yield return buf;
                            this.buffer.Clear();
                        }
                        else
                        {
                            // A bare LF is kept with the text before it, so chunk "a\nb\r\n"
                            // yields the single line "a\nb".
                            this.buffer.PushSlice(local[0..(idx + 1)]);
                            this.ptr += idx + 1;
                        }
                        break;
                }
            }
        }
    }


    public ReadOnlyMemory<byte> Destroy()
    {
        // After a full enumeration only the pending bytes remain, returned as a new array or as
        // empty. If enumeration stopped early, the unread rest of the chunk is returned instead,
        // and the pending bytes wait for a later call.
        if (this.ptr >= this.current.Length)
            return this.buffer.Count <= 0
                ? ReadOnlyMemory<byte>.Empty
                : ((ReadOnlyMemory<byte>)this.buffer.Flush().ToArray());
        var result = this.current[this.ptr..];
        this.current = ReadOnlyMemory<byte>.Empty;
        return result;
    }
}
