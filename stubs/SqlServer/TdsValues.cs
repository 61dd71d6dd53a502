// Stand-in for SQL Server (this project's tests and start): TDS value encodings, RPC parameters in and result columns out.
using System.Numerics;
using System.Text;
using NpgsqlTypes;

namespace SqlServerStub;

static class TdsValues
{
    static readonly DateTime Base1900 = new(1900, 1, 1);

    static Encoding CodePage(byte[] coll)
    {
        int lcid = coll[0] | (coll[1] << 8) | ((coll[2] & 0x0F) << 16);
        // Only these four LCIDs map to their code pages. Any other collation decodes as code page
        // 1252 whatever its real code page, whereas SQL Server uses the collation's own.
        int cp = lcid switch { 0x804 => 936, 0x404 => 950, 0x411 => 932, 0x412 => 949, _ => 1252 };
        return Encoding.GetEncoding(cp);
    }

    static byte[] Plp(BinaryReader r)
    {
        ulong total = r.ReadUInt64();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (int n; (n = r.ReadInt32()) != 0;) ms.Write(r.ReadBytes(n));
        return ms.ToArray();
    }

    static long UInt(byte[] b, int off, int n) { long v = 0; for (int i = n - 1; i >= 0; i--) v = (v << 8) | b[off + i]; return v; }

    // TYPE_INFO followed by the value of one RPC parameter
    public static (object, NpgsqlDbType) Read(BinaryReader r)
    {
        byte t = r.ReadByte();
        switch (t)
        {
            case 0x30: return ((short)r.ReadByte(), NpgsqlDbType.Smallint);
            case 0x32: return (r.ReadByte() != 0, NpgsqlDbType.Boolean);
            case 0x34: return (r.ReadInt16(), NpgsqlDbType.Smallint);
            case 0x38: return (r.ReadInt32(), NpgsqlDbType.Integer);
            case 0x7F: return (r.ReadInt64(), NpgsqlDbType.Bigint);
            case 0x3B: return (r.ReadSingle(), NpgsqlDbType.Real);
            case 0x3E: return (r.ReadDouble(), NpgsqlDbType.Double);
            case 0x3D: return (DateTime8(r), NpgsqlDbType.Timestamp);
            case 0x3A: return (Base1900.AddDays(r.ReadUInt16()).AddMinutes(r.ReadUInt16()), NpgsqlDbType.Timestamp);
            case 0x3C: return (Money(r, 8), NpgsqlDbType.Numeric);
            case 0x7A: return (Money(r, 4), NpgsqlDbType.Numeric);
            case 0x1F: return (DBNull.Value, NpgsqlDbType.Unknown);
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E: case 0x24:
                {
                    r.ReadByte();
                    int len = r.ReadByte();
                    var type = t switch
                    {
                        0x26 => len == 8 ? NpgsqlDbType.Bigint : len == 4 ? NpgsqlDbType.Integer : NpgsqlDbType.Smallint,
                        0x68 => NpgsqlDbType.Boolean, 0x6D => len == 4 ? NpgsqlDbType.Real : NpgsqlDbType.Double,
                        0x6F => NpgsqlDbType.Timestamp, 0x6E => NpgsqlDbType.Numeric, _ => NpgsqlDbType.Uuid
                    };
                    if (len == 0) return (DBNull.Value, type);
                    object v = t switch
                    {
                        0x26 => len == 1 ? (short)r.ReadByte() : len == 2 ? r.ReadInt16() : len == 4 ? r.ReadInt32() : r.ReadInt64(),
                        0x68 => r.ReadByte() != 0,
                        0x6D => len == 4 ? r.ReadSingle() : r.ReadDouble(),
                        0x6F => len == 8 ? DateTime8(r) : Base1900.AddDays(r.ReadUInt16()).AddMinutes(r.ReadUInt16()),
                        0x6E => Money(r, len),
                        _ => new Guid(r.ReadBytes(16))
                    };
                    return (v, type);
                }
            case 0x6A: case 0x6C:
                {
                    r.ReadByte(); r.ReadByte(); int scale = r.ReadByte();
                    int len = r.ReadByte();
                    if (len == 0) return (DBNull.Value, NpgsqlDbType.Numeric);
                    bool pos = r.ReadByte() == 1;
                    var mag = new BigInteger(r.ReadBytes(len - 1), isUnsigned: true);
                    var v = (decimal)mag / (decimal)BigInteger.Pow(10, scale);
                    return (pos ? v : -v, NpgsqlDbType.Numeric);
                }
            case 0x28:
                {
                    int len = r.ReadByte();
                    return len == 0 ? (DBNull.Value, NpgsqlDbType.Date) : (DateTime.MinValue.AddDays(UInt(r.ReadBytes(3), 0, 3)), NpgsqlDbType.Date);
                }
            case 0x29: case 0x2A: case 0x2B:
                {
                    int scale = r.ReadByte(), len = r.ReadByte();
                    var type = t == 0x29 ? NpgsqlDbType.Time : NpgsqlDbType.Timestamp;
                    if (len == 0) return (DBNull.Value, type);
                    var b = r.ReadBytes(len);
                    int tl = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                    var time = TimeSpan.FromTicks(UInt(b, 0, tl) * (long)Math.Pow(10, 7 - scale));
                    if (t == 0x29) return (time, type);
                    var dt = DateTime.MinValue.AddDays(UInt(b, tl, 3)).Add(time);
                    if (t == 0x2B) dt = dt.AddMinutes(BitConverter.ToInt16(b, tl + 3)).ToLocalTime();
                    return (dt, type);
                }
            case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                {
                    int max = r.ReadUInt16();
                    var coll = r.ReadBytes(5);
                    byte[] b;
                    if (max == 0xFFFF) b = Plp(r);
                    else { int len = r.ReadUInt16(); b = len == 0xFFFF ? null : r.ReadBytes(len); }
                    if (b == null) return (DBNull.Value, NpgsqlDbType.Unknown);
                    return ((t >= 0xE7 ? Encoding.Unicode : CodePage(coll)).GetString(b), NpgsqlDbType.Unknown);
                }
            case 0xA5: case 0xAD:
                {
                    int max = r.ReadUInt16();
                    byte[] b;
                    if (max == 0xFFFF) b = Plp(r);
                    else { int len = r.ReadUInt16(); b = len == 0xFFFF ? null : r.ReadBytes(len); }
                    return (b == null ? DBNull.Value : b, NpgsqlDbType.Bytea);
                }
            case 0x23: case 0x63: case 0x22:
                {
                    r.ReadInt32();
                    byte[] coll = t == 0x22 ? null : r.ReadBytes(5);
                    int len = r.ReadInt32();
                    var type = t == 0x22 ? NpgsqlDbType.Bytea : NpgsqlDbType.Unknown;
                    if (len == -1) return (DBNull.Value, type);
                    var b = r.ReadBytes(len);
                    return (t == 0x22 ? b : t == 0x63 ? Encoding.Unicode.GetString(b) : CodePage(coll).GetString(b), type);
                }
            // Types such as xml, sql_variant, user-defined types and table-valued parameters land
            // here. Rpc does not catch this, so TdsConnection.Run logs it and closes the
            // connection with no reply, whereas SQL Server accepts these types.
            default: throw new NotSupportedException($"TDS parameter type 0x{t:X2} is not supported");
        }
    }

    static DateTime DateTime8(BinaryReader r)
    {
        int days = r.ReadInt32(); uint ticks = r.ReadUInt32();
        return Base1900.AddDays(days).AddTicks((long)Math.Round(ticks * (10000000.0 / 300)));
    }

    static decimal Money(BinaryReader r, int len) =>
        (len == 4 ? r.ReadInt32() : ((long)r.ReadInt32() << 32) | r.ReadUInt32()) / 10000m;

    public static int Scale(decimal d) => (decimal.GetBits(d)[3] >> 16) & 0xFF;
}

// One result column: the SQL Server type it goes back as, its TYPE_INFO and its values.
sealed class OutColumn
{
    public string Name;
    public byte Type;        // 0x26 INTN, 0x68 BITN, 0x6A DECIMALN, 0x6D FLTN, 0x6F DATETIMN, 0x24 GUID, 0xE7 NVARCHAR, 0xA5 VARBINARY
    public int Size;         // INTN/FLTN length, NVARCHAR bytes (0xFFFF = max)
    public byte Precision = 38, Scale;

    public void WriteMeta(BinaryWriter w)
    {
        w.Write(0); w.Write((ushort)9); // flags: nullable, updatable unknown (as SQL Server sends; 0 would make DataTable.Load columns read-only)
        w.Write(Type);
        switch (Type)
        {
            case 0x26: case 0x6D: w.Write((byte)Size); break;
            case 0x68: w.Write((byte)1); break;
            case 0x6F: w.Write((byte)8); break;
            case 0x24: w.Write((byte)16); break;
            case 0x6A: w.Write((byte)17); w.Write(Precision); w.Write(Scale); break;
            case 0xE7: w.Write((ushort)Size); w.Write(TdsConnection.Collation); break;
            case 0xA5: w.Write((ushort)0xFFFF); break;
        }
        TdsWriter.BVarChar(w, Name.Length > 128 ? Name[..128] : Name);
    }

    public void WriteValue(BinaryWriter w, object v)
    {
        bool nul = v == null || v is DBNull;
        switch (Type)
        {
            case 0x26:
                if (nul) { w.Write((byte)0); break; }
                w.Write((byte)Size);
                long l = Convert.ToInt64(v);
                if (Size == 8) w.Write(l); else if (Size == 4) w.Write((int)l); else w.Write((short)l);
                break;
            case 0x68: if (nul) w.Write((byte)0); else { w.Write((byte)1); w.Write((byte)(Convert.ToBoolean(v) ? 1 : 0)); } break;
            case 0x6D:
                if (nul) { w.Write((byte)0); break; }
                w.Write((byte)Size);
                if (Size == 4) w.Write(Convert.ToSingle(v)); else w.Write(Convert.ToDouble(v));
                break;
            case 0x6F:
                if (nul) { w.Write((byte)0); break; }
                var dt = v is DateOnly d ? d.ToDateTime(TimeOnly.MinValue) : (DateTime)v;
                if (dt.Kind == DateTimeKind.Utc) dt = dt.ToLocalTime();
                // Dates before 1753, outside datetime's range, are sent as 1753-01-01 instead of
                // failing, so such a value silently changes.
                if (dt < new DateTime(1753, 1, 1)) dt = new DateTime(1753, 1, 1);
                int days = (int)(dt.Date - new DateTime(1900, 1, 1)).TotalDays;
                long t300 = (long)Math.Round(dt.TimeOfDay.Ticks * 300.0 / 10000000);
                if (t300 >= 300L * 86400) { days++; t300 = 0; }
                w.Write((byte)8); w.Write(days); w.Write((uint)t300);
                break;
            case 0x24: if (nul) w.Write((byte)0); else { w.Write((byte)16); w.Write(((Guid)v).ToByteArray()); } break;
            case 0x6A:
                {
                    if (nul) { w.Write((byte)0); break; }
                    decimal m = Math.Round(Convert.ToDecimal(v), Scale);
                    var bits = decimal.GetBits(m);
                    var mag = new BigInteger((uint)bits[0]) | (new BigInteger((uint)bits[1]) << 32) | (new BigInteger((uint)bits[2]) << 64);
                    int s = TdsValues.Scale(m);
                    if (s < Scale) mag *= BigInteger.Pow(10, Scale - s);
                    var bytes = new byte[16];
                    mag.TryWriteBytes(bytes, out _, isUnsigned: true);
                    w.Write((byte)17); w.Write((byte)(m < 0 ? 0 : 1)); w.Write(bytes);
                    break;
                }
            case 0xE7:
                {
                    string str = nul ? null : Text(v);
                    if (Size != 0xFFFF)
                    {
                        if (str == null) w.Write((ushort)0xFFFF);
                        else { var b = Encoding.Unicode.GetBytes(str); w.Write((ushort)b.Length); w.Write(b); }
                    }
                    else WritePlp(w, str == null ? null : Encoding.Unicode.GetBytes(str));
                    break;
                }
            case 0xA5: WritePlp(w, nul ? null : (byte[])v); break;
        }
    }

    static string Text(object v) => v switch
    {
        string s => s,
        DateTime d => d.ToString("yyyy-MM-dd HH:mm:ss.fff"),
        bool b => b ? "1" : "0",
        IFormattable f => f.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
        _ => v.ToString()
    };

    static void WritePlp(BinaryWriter w, byte[] b)
    {
        if (b == null) { w.Write(ulong.MaxValue); return; }
        w.Write((ulong)b.Length);
        if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
        w.Write(0);
    }
}
