// Stand-in for SQL Server's TDS 7.4 endpoint, one client connection: PRELOGIN (no TLS: encryption
// NOT_SUP, so clients connect with Encrypt=False), LOGIN7 (any SQL login; the database must be this one),
// SQL batches and sp_executesql RPCs, answered with COLMETADATA/ROW/DONE from the Engine.
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

public sealed class TdsSession
{
    private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    private static readonly DateTime Day0 = DateTime.MinValue, Day1900 = new(1900, 1, 1);

    private readonly Stream _stream;
    private readonly Engine _engine;
    private int _packetSize = 4096;
    private byte _packetId;

    public TdsSession(TcpClient client, Engine engine)
    {
        _stream = client.GetStream();
        _engine = engine;
    }

    public void Run()
    {
        while (ReadMessage(out byte type, out byte[] msg))
        {
            var w = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
            switch (type)
            {
                case 0x12: Prelogin(w); break;
                case 0x10: if (!Login(w, msg)) { Send(w); return; } break;
                case 0x01: Execute(w, Encoding.Unicode.GetString(msg, HeadersLength(msg), msg.Length - HeadersLength(msg)), new(), false); break;
                case 0x03: Rpc(w, msg); break;
                case 0x06: Done(w, 0xFD, 0x0020, 0, 0); break; // attention: the answer was already complete
                // Other message types, such as the transaction manager requests that SqlClient
                // sends for BeginTransaction, get an error here, while SQL Server handles them.
                default: Error(w, 0xFD, 0, $"TDS message type {type} is not supported here."); break;
            }
            Send(w);
        }
    }

    private bool ReadMessage(out byte type, out byte[] msg)
    {
        var body = new MemoryStream();
        var header = new byte[8];
        type = 0;
        msg = null;
        do
        {
            if (!ReadExactly(header)) return false;
            type = header[0];
            var part = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            if (!ReadExactly(part)) return false;
            body.Write(part);
        } while ((header[1] & 0x01) == 0);
        msg = body.ToArray();
        return true;
    }

    private bool ReadExactly(byte[] buffer)
    {
        try { _stream.ReadExactly(buffer); return true; }
        catch (Exception e) when (e is EndOfStreamException or IOException) { return false; }
    }

    private void Send(BinaryWriter w)
    {
        var data = ((MemoryStream)w.BaseStream).ToArray();
        int chunk = _packetSize - 8, offset = 0;
        do
        {
            int n = Math.Min(chunk, data.Length - offset);
            var packet = new byte[n + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(offset + n >= data.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)(n + 8));
            packet[6] = ++_packetId;
            Array.Copy(data, offset, packet, 8, n);
            _stream.Write(packet);
            offset += n;
        } while (offset < data.Length);
        _stream.Flush();
    }

    private static void Prelogin(BinaryWriter w)
    {
        // option, data: VERSION 16.0, ENCRYPTION NOT_SUP, INSTOPT, THREADID, MARS off
        var options = new (byte Id, byte[] Data)[]
        {
            (0x00, new byte[] { 16, 0, 0x10, 0x00, 0, 0 }), (0x01, new byte[] { 0x02 }), (0x02, new byte[] { 0 }),
            (0x03, new byte[4]), (0x04, new byte[] { 0 })
        };
        int offset = options.Length * 5 + 1;
        foreach (var (id, data) in options)
        {
            w.Write(id);
            w.Write(BinaryPrimitives.ReverseEndianness((ushort)offset));
            w.Write(BinaryPrimitives.ReverseEndianness((ushort)data.Length));
            offset += data.Length;
        }
        w.Write((byte)0xFF);
        foreach (var (_, data) in options) w.Write(data);
    }

    /// <summary>
    /// Any login name and password is accepted and only the database name is checked (an empty one
    /// means this database), unlike SQL Server, which authenticates the login and can open any
    /// database it hosts.
    /// </summary>
    private bool Login(BinaryWriter w, byte[] msg)
    {
        string Field(int at) => Encoding.Unicode.GetString(msg, BitConverter.ToUInt16(msg, at), BitConverter.ToUInt16(msg, at + 2) * 2);
        string database = Field(68);
        if (database.Length > 0 && !database.Equals(_engine.Name, StringComparison.OrdinalIgnoreCase))
        {
            Error(w, 0xFD, 4060, $"Cannot open database \"{database}\" requested by the login. The login failed.");
            return false;
        }
        int size = BitConverter.ToInt32(msg, 8);
        string oldSize = _packetSize.ToString();
        if (size >= 512) _packetSize = Math.Min(size, 32767);
        EnvChange(w, 1, _engine.Name, "master");
        Token(w, 0xE3, b => { b.Write((byte)7); b.Write((byte)Collation.Length); b.Write(Collation); b.Write((byte)0); });
        EnvChange(w, 2, "us_english", "");
        EnvChange(w, 4, _packetSize.ToString(), oldSize);
        Token(w, 0xAD, b =>
        {
            b.Write((byte)1);
            b.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar(b, "SQL Server stand-in");
            b.Write(new byte[] { 16, 0, 0x10, 0x00 });
        });
        Done(w, 0xFD, 0, 0, 0);
        return true;
    }

    private static int HeadersLength(byte[] msg) => BitConverter.ToInt32(msg, 0);

    private void Rpc(BinaryWriter w, byte[] msg)
    {
        int pos = HeadersLength(msg);
        ushort nameLength = BitConverter.ToUInt16(msg, pos);
        pos += 2;
        string proc;
        if (nameLength == 0xFFFF)
        {
            proc = BitConverter.ToUInt16(msg, pos) == 10 ? "sp_executesql" : "procedure " + BitConverter.ToUInt16(msg, pos);
            pos += 2;
        }
        else
        {
            proc = Encoding.Unicode.GetString(msg, pos, nameLength * 2);
            pos += nameLength * 2;
        }
        pos += 2; // option flags
        var args = new List<(string Name, object Value)>();
        while (pos < msg.Length && msg[pos] != 0xFF && msg[pos] != 0x80)
        {
            string name = Encoding.Unicode.GetString(msg, pos + 1, msg[pos] * 2);
            pos += 1 + msg[pos] * 2 + 1; // name, status flags
            args.Add((name, ReadValue(msg, ref pos)));
        }
        // Only sp_executesql runs here. Any other procedure, named or given by a numeric ID other
        // than 10 (such as 11 for sp_prepare), gets error 2812, while SQL Server runs it.
        if (!Regex.IsMatch(proc, @"^(\[?sys\]?\.)?\[?sp_executesql\]?$", RegexOptions.IgnoreCase) || args.Count == 0 || args[0].Value is not string sql)
        {
            Error(w, 0xFE, 2812, $"Could not find stored procedure '{proc}'.");
            return;
        }
        // The second argument, the parameter declaration string, is skipped unread and the values
        // are passed on as given, whereas SQL Server checks them against the declarations.
        Execute(w, sql, args.Skip(2).ToList(), true);
    }

    private void Execute(BinaryWriter w, string sql, List<(string Name, object Value)> args, bool rpc)
    {
        List<ResultSet> sets;
        int affected;
        try { (sets, affected) = _engine.Execute(sql, args); }
        catch (Exception e)
        {
            Console.WriteLine($"Error in: {sql[..Math.Min(sql.Length, 300)]}\n  {e.Message}");
            var missing = Regex.Match(e.Message, @"no such table: (?:\w+\.)?(\w+)");
            // A failure becomes error 208 only for a missing table, and error 50000 with the
            // engine's own message for everything else, not the error numbers SQL Server raises.
            Error(w, rpc ? (byte)0xFE : (byte)0xFD, missing.Success ? 208 : 50000,
                missing.Success ? $"Invalid object name '{missing.Groups[1].Value}'." : e.Message);
            return;
        }
        byte done = rpc ? (byte)0xFF : (byte)0xFD; // DONEINPROC inside sp_executesql
        foreach (var set in sets)
        {
            WriteResultSet(w, set);
            Done(w, done, 0x11, 0xC1, set.Rows.Count); // more, count
        }
        Done(w, done, (ushort)((affected >= 0 ? 0x10 : 0) | (rpc ? 0x01 : 0)), 0xC3, Math.Max(affected, 0));
        if (!rpc) return;
        w.Write((byte)0x79); // return status 0
        w.Write(0);
        Done(w, 0xFE, 0, 0xE0, 0);
    }

    private static void WriteResultSet(BinaryWriter w, ResultSet set)
    {
        w.Write((byte)0x81);
        w.Write((ushort)set.Columns.Count);
        // nvarchar(4000) unless a value is longer: nvarchar(max) values go in PLP chunks
        var max = set.Columns.Select((c, i) => set.Rows.Any(r => Convert.ToString(r[i], System.Globalization.CultureInfo.InvariantCulture).Length > 4000)).ToArray();
        for (int i = 0; i < set.Columns.Count; i++)
        {
            var c = set.Columns[i];
            w.Write(0u); // user type
            w.Write((ushort)0x0001); // nullable
            switch (c.Type)
            {
                case "int": w.Write((byte)0x26); w.Write((byte)4); break;
                case "bigint": w.Write((byte)0x26); w.Write((byte)8); break;
                case "float": w.Write((byte)0x6D); w.Write((byte)8); break;
                case "bit": w.Write((byte)0x68); w.Write((byte)1); break;
                case "decimal": w.Write((byte)0x6A); w.Write((byte)17); w.Write(c.Precision); w.Write(c.Scale); break;
                case "date": w.Write((byte)0x28); break;
                case "datetime2": w.Write((byte)0x2A); w.Write((byte)7); break;
                default: w.Write((byte)0xE7); w.Write((ushort)(max[i] ? 0xFFFF : 8000)); w.Write(Collation); break;
            }
            BVarChar(w, c.Name);
        }
        foreach (var row in set.Rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < row.Length; i++) WriteValue(w, set.Columns[i], row[i], max[i]);
        }
    }

    private static void WriteValue(BinaryWriter w, Column c, object v, bool max)
    {
        var inv = System.Globalization.CultureInfo.InvariantCulture;
        if (v is null or DBNull)
        {
            if (c.Type == "nvarchar" && max) w.Write(ulong.MaxValue);
            else if (c.Type == "nvarchar") w.Write(ushort.MaxValue);
            else w.Write((byte)0);
            return;
        }
        switch (c.Type)
        {
            case "int": w.Write((byte)4); w.Write(Convert.ToInt32(v, inv)); break;
            case "bigint": w.Write((byte)8); w.Write(Convert.ToInt64(v, inv)); break;
            case "float": w.Write((byte)8); w.Write(Convert.ToDouble(v, inv)); break;
            case "bit": w.Write((byte)1); w.Write((byte)(Convert.ToInt64(v, inv) != 0 ? 1 : 0)); break;
            case "decimal":
                decimal d = Math.Round(Convert.ToDecimal(v, inv), c.Scale, MidpointRounding.AwayFromZero);
                var bits = decimal.GetBits(decimal.Truncate(Math.Abs(d) * (decimal)Math.Pow(10, c.Scale)));
                w.Write((byte)17);
                w.Write((byte)(d < 0 ? 0 : 1));
                w.Write(bits[0]); w.Write(bits[1]); w.Write(bits[2]); w.Write(0);
                break;
            case "date": w.Write((byte)3); WriteDays(w, Date(v)); break;
            case "datetime2":
                var t = Date(v);
                w.Write((byte)8);
                long ticks = t.TimeOfDay.Ticks;
                w.Write((uint)ticks); w.Write((byte)(ticks >> 32));
                WriteDays(w, t);
                break;
            default:
                var bytes = Encoding.Unicode.GetBytes(v as string ?? Convert.ToString(v, inv));
                if (!max)
                {
                    w.Write((ushort)bytes.Length);
                    w.Write(bytes);
                    break;
                }
                w.Write((ulong)bytes.Length);
                if (bytes.Length > 0) { w.Write(bytes.Length); w.Write(bytes); }
                w.Write(0);
                break;
        }
    }

    private static DateTime Date(object v) => Engine.TryParseDate(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture), out var d)
        ? d : throw new FormatException($"'{v}' is no date");

    private static void WriteDays(BinaryWriter w, DateTime t)
    {
        int days = (t.Date - Day0).Days;
        w.Write((ushort)days); w.Write((byte)(days >> 16));
    }

    /// <summary>Reads one RPC parameter value (TYPE_INFO then data) into the value SQLite binds.</summary>
    private static object ReadValue(byte[] m, ref int p)
    {
        byte type = m[p++];
        int len;
        switch (type)
        {
            case 0x1F: return null;
            case 0x30: return (long)m[p++];
            case 0x32: return (long)m[p++];
            case 0x34: p += 2; return (long)BitConverter.ToInt16(m, p - 2);
            case 0x38: p += 4; return (long)BitConverter.ToInt32(m, p - 4);
            case 0x7F: p += 8; return BitConverter.ToInt64(m, p - 8);
            case 0x3E: p += 8; return BitConverter.ToDouble(m, p - 8);
            case 0x3B: p += 4; return (double)BitConverter.ToSingle(m, p - 4);
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24:
                p++; // max length
                len = m[p++];
                p += len;
                if (len == 0) return null;
                if (type == 0x26 || type == 0x68)
                    return len switch { 1 => m[p - 1], 2 => BitConverter.ToInt16(m, p - 2), 4 => BitConverter.ToInt32(m, p - 4), _ => BitConverter.ToInt64(m, p - 8) };
                if (type == 0x6D) return len == 4 ? BitConverter.ToSingle(m, p - 4) : BitConverter.ToDouble(m, p - 8);
                if (type == 0x24) return new Guid(m.AsSpan(p - len, 16)).ToString();
                return Engine.FormatDate(len == 4
                    ? Day1900.AddDays(BitConverter.ToUInt16(m, p - 4)).AddMinutes(BitConverter.ToUInt16(m, p - 2))
                    : Day1900.AddDays(BitConverter.ToInt32(m, p - 8)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(m, p - 4) * 10 / 3.0)), false);
            case 0x6A: case 0x6C:
                byte scale = m[p + 2];
                p += 3;
                len = m[p++];
                p += len;
                if (len == 0) return null;
                var parts = new int[4];
                Buffer.BlockCopy(m, p - len + 1, parts, 0, Math.Min(len - 1, 12));
                // Decimal and numeric parameters become doubles here, so digits beyond double
                // precision are lost, which SQL Server keeps.
                return (double)new decimal(parts[0], parts[1], parts[2], m[p - len] == 0, scale);
            case 0x28:
                len = m[p++];
                p += len;
                return len == 0 ? null : Engine.FormatDate(Day0.AddDays(m[p - 3] | m[p - 2] << 8 | m[p - 1] << 16), true);
            // A datetimeoffset parameter keeps only its UTC date and time here and drops the
            // offset, which SQL Server stores with the value.
            case 0x29: case 0x2A: case 0x2B:
                byte timeScale = m[p++];
                len = m[p++];
                p += len;
                if (len == 0) return null;
                int timeLength = timeScale <= 2 ? 3 : timeScale <= 4 ? 4 : 5, start = p - len;
                long units = 0;
                for (int i = timeLength - 1; i >= 0; i--) units = units << 8 | m[start + i];
                var time = TimeSpan.FromTicks(units * (long)Math.Pow(10, 7 - timeScale));
                if (type == 0x29) return time.ToString(@"hh\:mm\:ss\.FFFFFFF");
                var date = Day0.AddDays(m[start + timeLength] | m[start + timeLength + 1] << 8 | m[start + timeLength + 2] << 16);
                return Engine.FormatDate(date + time, false);
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                ushort max = BitConverter.ToUInt16(m, p);
                p += 2;
                bool text = type is not (0xA5 or 0xAD);
                if (text) p += 5; // collation
                byte[] data;
                if (max == 0xFFFF) data = ReadPlp(m, ref p);
                else
                {
                    len = BitConverter.ToUInt16(m, p);
                    p += 2;
                    if (len == 0xFFFF) return null;
                    data = m.AsSpan(p, len).ToArray();
                    p += len;
                }
                return data == null ? null : !text ? data : type is 0xE7 or 0xEF ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data);
            case 0x63: case 0x23: case 0x22:
                p += type == 0x22 ? 4 : 9; // max length, collation
                len = BitConverter.ToInt32(m, p);
                p += 4;
                if (len < 0) return null;
                p += len;
                return type == 0x63 ? Encoding.Unicode.GetString(m, p - len, len) : type == 0x23 ? Encoding.Latin1.GetString(m, p - len, len) : m.AsSpan(p - len, len).ToArray();
            // Parameter types with no case here, such as money, xml or table-valued ones, throw.
            // The exception leaves Run and closes the connection, while SQL Server accepts them.
            default: throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported here.");
        }
    }

    private static byte[] ReadPlp(byte[] m, ref int p)
    {
        ulong total = BitConverter.ToUInt64(m, p);
        p += 8;
        if (total == ulong.MaxValue) return null;
        var data = new MemoryStream();
        for (int chunk; (chunk = BitConverter.ToInt32(m, p)) != 0; p += chunk)
        {
            p += 4;
            data.Write(m, p, chunk);
        }
        p += 4;
        return data.ToArray();
    }

    private static void Token(BinaryWriter w, byte token, Action<BinaryWriter> body)
    {
        var b = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
        body(b);
        var data = ((MemoryStream)b.BaseStream).ToArray();
        w.Write(token);
        w.Write((ushort)data.Length);
        w.Write(data);
    }

    private static void BVarChar(BinaryWriter w, string s)
    {
        w.Write((byte)s.Length);
        w.Write(Encoding.Unicode.GetBytes(s));
    }

    private static void EnvChange(BinaryWriter w, byte type, string value, string old) =>
        Token(w, 0xE3, b => { b.Write(type); BVarChar(b, value); BVarChar(b, old); });

    private static void Done(BinaryWriter w, byte token, ushort status, ushort command, long rows)
    {
        w.Write(token);
        w.Write(status);
        w.Write(command);
        w.Write(rows);
    }

    private static void Error(BinaryWriter w, byte doneToken, int number, string message)
    {
        Token(w, 0xAA, b =>
        {
            b.Write(number);
            b.Write((byte)1); // state
            b.Write((byte)16); // class: an error the client raises as SqlException
            b.Write((ushort)message.Length);
            b.Write(Encoding.Unicode.GetBytes(message));
            BVarChar(b, "127.0.0.1");
            BVarChar(b, "");
            b.Write(1); // line
        });
        Done(w, doneToken, 0x0002, 0, 0);
    }
}

public static class Server
{
    /// <summary>Serves every client that connects to the listener, each on its own thread.</summary>
    public static async Task ServeAsync(TcpListener listener, Engine engine)
    {
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() =>
            {
                using (client)
                {
                    try { new TdsSession(client, engine).Run(); }
                    catch (Exception e) { Console.WriteLine("Connection closed: " + e.Message); }
                }
            });
        }
    }
}
