// Stand-in for SQL Server used for development and tests: TDS packets, tokens and values,
// written from the MS-TDS description (TDS 7.4, no encryption, no MARS).
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>Reads whole TDS messages from the socket and writes replies split into packets.</summary>
sealed class TdsStream
{
    readonly NetworkStream net;
    public int PacketSize = 4096;
    public TdsStream(NetworkStream s) { net = s; }

    /// <summary>One message (all packets up to EOM). Returns null when the client has gone.</summary>
    public (byte type, byte status, byte[] data)? Read()
    {
        var ms = new MemoryStream();
        var head = new byte[8];
        byte type = 0, status = 0;
        do
        {
            if (!Fill(head)) return null;
            type = type == 0 ? head[0] : type;
            status = (byte)(status | head[1]);
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(head.AsSpan(2)) - 8];
            if (!Fill(body)) return null;
            ms.Write(body);
        } while ((head[1] & 1) == 0);
        return (type, status, ms.ToArray());
    }

    bool Fill(byte[] buf)
    {
        for (int got = 0; got < buf.Length;)
        {
            int n = net.Read(buf, got, buf.Length - got);
            if (n <= 0) return false;
            got += n;
        }
        return true;
    }

    public void Write(byte type, byte[] data)
    {
        int max = PacketSize - 8, pos = 0;
        byte id = 1;
        var pkt = new byte[PacketSize];
        do
        {
            int len = Math.Min(max, data.Length - pos);
            pkt[0] = type;
            pkt[1] = (byte)(pos + len >= data.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(pkt.AsSpan(2), (ushort)(len + 8));
            // Every packet carries SPID 51 and window 0, whatever the session, while SQL Server
            // puts the session's own SPID in these bytes.
            BinaryPrimitives.WriteUInt16BigEndian(pkt.AsSpan(4), 51);
            pkt[6] = id++; pkt[7] = 0;
            Array.Copy(data, pos, pkt, 8, len);
            net.Write(pkt, 0, len + 8);
            pos += len;
        } while (pos < data.Length);
        net.Flush();
    }
}

/// <summary>Column types sent to the client.</summary>
enum ColType { Int, BigInt, SmallInt, TinyInt, Decimal, DateTime, Bit, Float, NVarChar }

/// <summary>Builds a reply out of tokens.</summary>
sealed class TokenWriter
{
    public const byte DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime Epoch = new(1900, 1, 1);
    readonly MemoryStream ms = new();
    readonly BinaryWriter w;
    long lastDone = -1;
    public TokenWriter() { w = new BinaryWriter(ms, Encoding.Unicode); }

    public byte[] ToArray() => ms.ToArray();
    public void Byte(byte b) => w.Write(b);
    public void UShort(int v) => w.Write((ushort)v);
    public void Int(int v) => w.Write(v);
    void BVarChar(string s) { w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
    void UsVarChar(string s) { w.Write((ushort)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

    public void EnvChange(byte type, string newValue, string oldValue)
    {
        var body = new MemoryStream();
        var bw = new BinaryWriter(body);
        bw.Write(type);
        bw.Write((byte)newValue.Length); bw.Write(Encoding.Unicode.GetBytes(newValue));
        bw.Write((byte)oldValue.Length); bw.Write(Encoding.Unicode.GetBytes(oldValue));
        EnvRaw(body.ToArray());
    }

    /// <summary>ENVCHANGE whose values are byte strings (collation, transactions).</summary>
    public void EnvChangeBytes(byte type, byte[] newValue, byte[] oldValue)
    {
        var body = new byte[3 + newValue.Length + oldValue.Length];
        body[0] = type;
        body[1] = (byte)newValue.Length; newValue.CopyTo(body, 2);
        body[2 + newValue.Length] = (byte)oldValue.Length; oldValue.CopyTo(body, 3 + newValue.Length);
        EnvRaw(body);
    }

    void EnvRaw(byte[] body) { w.Write((byte)0xE3); w.Write((ushort)body.Length); w.Write(body); }

    public void LoginAck()
    {
        // The TDS version, program name and server version are fixed here, while SQL Server
        // reports its own.
        const string prog = "Microsoft SQL Server";
        w.Write((byte)0xAD);
        w.Write((ushort)(1 + 4 + 1 + prog.Length * 2 + 4));
        w.Write((byte)1);
        w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        BVarChar(prog);
        w.Write(new byte[] { 16, 0, 0x03, 0xE8 });
    }

    public void Done(byte token, int status, int curCmd, long count)
    {
        lastDone = ms.Position;
        w.Write(token); w.Write((ushort)status); w.Write((ushort)curCmd); w.Write(count);
    }

    /// <summary>Clears the MORE flag of the last DONE written, or writes a final DONE.</summary>
    public void Finish(byte token = 0xFD)
    {
        if (lastDone < 0) { Done(token, 0, 0, 0); return; }
        var buf = ms.GetBuffer();
        buf[lastDone + 1] &= unchecked((byte)~DoneMore);
    }

    public void Error(int number, string message, byte cls = 16)
    {
        int len = 4 + 1 + 1 + 2 + message.Length * 2 + 1 + "StandIn".Length * 2 + 1 + 4;
        w.Write((byte)0xAA); w.Write((ushort)len);
        w.Write(number); w.Write((byte)1); w.Write(cls);
        UsVarChar(message); BVarChar("StandIn"); BVarChar(""); w.Write(1);
    }

    public void ColMetadata(IList<(string name, ColType type, int scale, bool plp)> cols)
    {
        w.Write((byte)0x81); w.Write((ushort)cols.Count);
        foreach (var c in cols)
        {
            // Every column gets user type 0 and the same flags, so each is described as nullable,
            // while SQL Server reports each column's own nullability.
            w.Write(0); w.Write((ushort)0x0009);
            switch (c.type)
            {
                case ColType.Int: w.Write((byte)0x26); w.Write((byte)4); break;
                case ColType.BigInt: w.Write((byte)0x26); w.Write((byte)8); break;
                case ColType.SmallInt: w.Write((byte)0x26); w.Write((byte)2); break;
                case ColType.TinyInt: w.Write((byte)0x26); w.Write((byte)1); break;
                // Decimals are always described with precision 38, while SQL Server sends the
                // column's declared precision.
                case ColType.Decimal: w.Write((byte)0x6A); w.Write((byte)17); w.Write((byte)38); w.Write((byte)c.scale); break;
                case ColType.DateTime: w.Write((byte)0x6F); w.Write((byte)8); break;
                case ColType.Bit: w.Write((byte)0x68); w.Write((byte)1); break;
                case ColType.Float: w.Write((byte)0x6D); w.Write((byte)8); break;
                // Strings are described as 8000 bytes or MAX with one fixed collation, not with
                // the column's declared length and collation as SQL Server does.
                default: w.Write((byte)0xE7); w.Write((ushort)(c.plp ? 0xFFFF : 8000)); w.Write(Collation); break;
            }
            BVarChar(c.name);
        }
    }

    /// <summary>One value of a ROW; v is already converted to the column's CLR type or null.</summary>
    public void Value(ColType type, int scale, bool plp, object v)
    {
        switch (type)
        {
            case ColType.Int: case ColType.BigInt: case ColType.SmallInt: case ColType.TinyInt:
                if (v == null) { w.Write((byte)0); break; }
                long l = (long)v;
                if (type == ColType.Int) { w.Write((byte)4); w.Write((int)l); }
                else if (type == ColType.BigInt) { w.Write((byte)8); w.Write(l); }
                else if (type == ColType.SmallInt) { w.Write((byte)2); w.Write((short)l); }
                else { w.Write((byte)1); w.Write((byte)l); }
                break;
            case ColType.Decimal:
                if (v == null) { w.Write((byte)0); break; }
                decimal d = Math.Round((decimal)v, scale, MidpointRounding.AwayFromZero);
                var mag = BigInteger.Abs(new BigInteger(d * Pow10(scale)));
                w.Write((byte)17); w.Write((byte)(d < 0 ? 0 : 1));
                var bytes = new byte[16]; mag.TryWriteBytes(bytes, out _, isUnsigned: true); w.Write(bytes);
                break;
            case ColType.DateTime:
                if (v == null) { w.Write((byte)0); break; }
                var dt = (DateTime)v;
                int days = (dt.Date - Epoch).Days;
                long ticks = (long)Math.Round(dt.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond);
                if (ticks >= 300L * 86400) { days++; ticks = 0; }
                w.Write((byte)8); w.Write(days); w.Write((uint)ticks);
                break;
            case ColType.Bit:
                if (v == null) { w.Write((byte)0); break; }
                w.Write((byte)1); w.Write((byte)((bool)v ? 1 : 0));
                break;
            case ColType.Float:
                if (v == null) { w.Write((byte)0); break; }
                w.Write((byte)8); w.Write((double)v);
                break;
            default:
                var s = v == null ? null : Encoding.Unicode.GetBytes((string)v);
                if (!plp) { w.Write((ushort)(s == null ? 0xFFFF : s.Length)); if (s != null) w.Write(s); }
                else if (s == null) w.Write(ulong.MaxValue);
                else { w.Write((ulong)s.Length); if (s.Length > 0) { w.Write(s.Length); w.Write(s); } w.Write(0); }
                break;
        }
    }

    static decimal Pow10(int n) { decimal r = 1; while (n-- > 0) r *= 10; return r; }
}

/// <summary>Reads the fields of a request message.</summary>
sealed class TdsReader
{
    readonly byte[] b;
    public int Pos;
    static readonly DateTime Epoch = new(1900, 1, 1);
    static readonly Encoding Latin = Encoding.Latin1;
    public TdsReader(byte[] data, int pos = 0) { b = data; Pos = pos; }
    public bool Eof => Pos >= b.Length;
    public byte Byte() => b[Pos++];
    public ushort UShort() { var v = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(Pos)); Pos += 2; return v; }
    public int Int() { var v = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(Pos)); Pos += 4; return v; }
    public byte[] Bytes(int n) { var r = b.AsSpan(Pos, n).ToArray(); Pos += n; return r; }
    public string Unicode(int chars) { var s = Encoding.Unicode.GetString(b, Pos, chars * 2); Pos += chars * 2; return s; }
    public void SkipAllHeaders() { int total = Int(); Pos += total - 4; }

    /// <summary>Reads TYPE_INFO and then the value of one RPC parameter.</summary>
    public object Value()
    {
        byte type = Byte();
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24: case 0x6E:   // INTN BITN FLTN DATETIMN GUID MONEYN
            {
                Byte();
                int len = Byte();
                if (len == 0) return null;
                var v = Bytes(len);
                return type switch
                {
                    0x26 => len switch { 1 => (long)v[0], 2 => (long)BitConverter.ToInt16(v), 4 => (long)BitConverter.ToInt32(v), _ => BitConverter.ToInt64(v) },
                    0x68 => v[0] != 0 ? 1L : 0L,
                    0x6D => len == 4 ? BitConverter.ToSingle(v) : BitConverter.ToDouble(v),
                    0x6F => Session.DateText(len == 4
                        ? Epoch.AddDays(BitConverter.ToUInt16(v)).AddMinutes(BitConverter.ToUInt16(v, 2))
                        : Epoch.AddDays(BitConverter.ToInt32(v)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(v, 4) * 10 / 3.0))),
                    0x24 => new Guid(v).ToString(),
                    _ => (double)(len == 4 ? BitConverter.ToInt32(v) : ((long)BitConverter.ToInt32(v) << 32 | BitConverter.ToUInt32(v, 4))) / 10000,
                };
            }
            case 0x30: return (long)Byte();                         // INT1
            case 0x34: return (long)BitConverter.ToInt16(Bytes(2)); // INT2
            case 0x38: return (long)Int();                          // INT4
            case 0x7F: return BitConverter.ToInt64(Bytes(8));       // INT8
            case 0x32: return Byte() != 0 ? 1L : 0L;                // BIT
            case 0x3E: return BitConverter.ToDouble(Bytes(8));      // FLT8
            case 0x6A: case 0x6C:                                   // DECIMALN NUMERICN
            {
                Byte(); Byte(); int scale = Byte();
                int len = Byte();
                if (len == 0) return null;
                int sign = Byte();
                var mag = new BigInteger(Bytes(len - 1), isUnsigned: true);
                decimal d = (decimal)mag;
                for (int i = 0; i < scale; i++) d /= 10;
                // Decimal and numeric parameters come back as double, so digits beyond double
                // precision are lost, while SQL Server keeps them exact.
                return (double)(sign == 0 ? -d : d);
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:  // NVARCHAR NCHAR VARCHAR CHAR VARBINARY BINARY
            {
                int max = UShort();
                bool unicode = type is 0xE7 or 0xEF, binary = type is 0xA5 or 0xAD;
                // The collation of char and varchar parameters is skipped, and their bytes are
                // read as Latin-1, while SQL Server decodes them with the collation's code page.
                if (!binary) Pos += 5;
                byte[] data;
                if (max == 0xFFFF)
                {
                    ulong total = BinaryPrimitives.ReadUInt64LittleEndian(b.AsSpan(Pos)); Pos += 8;
                    if (total == ulong.MaxValue) return null;
                    var ms = new MemoryStream();
                    for (int n; (n = Int()) != 0;) ms.Write(Bytes(n));
                    data = ms.ToArray();
                }
                else
                {
                    int len = UShort();
                    if (len == 0xFFFF) return null;
                    data = Bytes(len);
                }
                return binary ? data : unicode ? Encoding.Unicode.GetString(data) : Latin.GetString(data);
            }
            default: throw new SqlError($"The stand-in does not support parameters of TDS type 0x{type:X2}.");
        }
    }
}
