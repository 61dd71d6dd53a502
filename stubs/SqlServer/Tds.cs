// Stand-in for SQL Server (this project's tests and start): TDS 7.4 packets, requests and reply tokens as Mono's SqlClient speaks them.
using System.Net.Sockets;
using System.Text;
using NpgsqlTypes;

namespace SqlServerStub;

// One value sent by the client (RPC parameter) or written in an EXEC: its name, value and PostgreSQL type.
record Param(string Name, object Value, NpgsqlDbType Type);

// Reply token stream; the last DONE of a reply goes out without DONE_MORE.
sealed class TdsWriter
{
    public readonly MemoryStream Buf = new();
    readonly BinaryWriter w;
    (byte Tok, ushort Status, ushort Cmd, long Count)? pending;
    public string LastError;
    public TdsWriter() { w = new BinaryWriter(Buf, Encoding.Unicode); }
    public BinaryWriter W { get { Flush(true); return w; } }

    void Flush(bool more)
    {
        if (pending is not { } d) return;
        pending = null;
        w.Write(d.Tok); w.Write((ushort)(d.Status | (more ? 1 : 0))); w.Write(d.Cmd); w.Write(d.Count < 0 ? 0L : d.Count);
    }
    public void Done(byte tok, ushort status, ushort cmd, long count)
    {
        Flush(true);
        pending = (tok, (ushort)(status | (count >= 0 ? 0x10 : 0)), cmd, count);
    }
    public void Finish() { if (pending == null) pending = (0xFD, 0, 0, -1); Flush(false); }

    public static void BVarChar(BinaryWriter w, string s) { w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
    public static void UsVarChar(BinaryWriter w, string s) { w.Write((ushort)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

    public void Error(int number, byte cls, string msg, bool info = false)
    {
        if (!info) LastError = msg;
        if (msg.Length > 4000) msg = msg[..4000];
        var b = W;
        b.Write((byte)(info ? 0xAB : 0xAA));
        b.Write((ushort)(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + 2 * 8 + 1 + 4));
        b.Write(number); b.Write((byte)1); b.Write(cls);
        // The server name is fixed, the procedure name is always empty and the line number is
        // always 1, whereas SQL Server reports where the error arose.
        UsVarChar(b, msg); BVarChar(b, "RENLATIA"); BVarChar(b, ""); b.Write(1);
    }
    public void EnvChange(byte type, string now, string old)
    {
        var b = W;
        b.Write((byte)0xE3); b.Write((ushort)(3 + 2 * (now.Length + old.Length))); b.Write(type);
        BVarChar(b, now); BVarChar(b, old);
    }
    public void EnvChange(byte type, byte[] now, byte[] old)
    {
        var b = W;
        b.Write((byte)0xE3); b.Write((ushort)(3 + now.Length + old.Length)); b.Write(type);
        b.Write((byte)now.Length); b.Write(now); b.Write((byte)old.Length); b.Write(old);
    }
    public void ReturnStatus(int v) { var b = W; b.Write((byte)0x79); b.Write(v); }
}

// One client connection: packets in, requests dispatched to the session's executor, replies out.
sealed class TdsConnection
{
    // Chinese_PRC_CI_AS (LCID 0x0804, code page 936), the collation the product ran on
    public static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };
    readonly NetworkStream net;
    readonly Settings cfg;
    int packetSize = 4096;
    Session session;
    byte[] txId = new byte[8];
    long txCounter;

    public TdsConnection(TcpClient c, Settings s) { net = c.GetStream(); cfg = s; c.NoDelay = true; }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, data) = ReadMessage();
                if (type == 0) break;
                var w = new TdsWriter();
                switch (type)
                {
                    case 0x12: PreLogin(); continue;
                    case 0x10: if (!Login(data, w)) { Send(w); return; } break;
                    // Requests run one at a time, so this arrives only after the running request
                    // has replied. It is just acknowledged, and no statement is stopped as SQL
                    // Server would stop it.
                    case 0x06: w.Done(0xFD, 0x20, 0, -1); break;
                    default:
                        // Both reset bits only roll back an open transaction here, even the
                        // skip-transaction bit that asks SQL Server to keep it. Other session
                        // state, such as temporary tables, stays, though a SQL Server reset would
                        // clear it.
                        if ((status & 0x18) != 0) { session.Reset(); w.EnvChange(18, new byte[0], new byte[0]); }
                        if (type == 0x01) session.Batch(Encoding.Unicode.GetString(data, Headers(data), data.Length - Headers(data)), w);
                        else if (type == 0x03) Rpc(data, w);
                        else if (type == 0x0E) Transaction(data, w);
                        else w.Error(50000, 16, "Unsupported TDS packet type " + type);
                        break;
                }
                w.Finish();
                Send(w);
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.WriteLine("connection: " + e); }
        finally { session?.Dispose(); net.Dispose(); }
    }

    (byte, byte, byte[]) ReadMessage()
    {
        var ms = new MemoryStream();
        byte type = 0, first = 0;
        var head = new byte[8];
        for (bool start = true; ; start = false)
        {
            if (!ReadExact(head, 8)) return (0, 0, null);
            int len = (head[2] << 8) | head[3];
            var body = new byte[len - 8];
            if (!ReadExact(body, body.Length)) return (0, 0, null);
            if (start) { type = head[0]; first = head[1]; }
            ms.Write(body);
            if ((head[1] & 1) != 0) return (type, first, ms.ToArray());
        }
    }

    bool ReadExact(byte[] b, int n)
    {
        for (int o = 0; o < n;) { int k = net.Read(b, o, n - o); if (k <= 0) return false; o += k; }
        return true;
    }

    void Send(TdsWriter w) => SendRaw(w.Buf.ToArray());

    void SendRaw(byte[] data)
    {
        int max = packetSize - 8, id = 1;
        for (int o = 0; o < data.Length || o == 0; o += max)
        {
            int n = Math.Min(max, data.Length - o);
            var p = new byte[n + 8];
            p[0] = 4; p[1] = (byte)(o + n >= data.Length ? 1 : 0); p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8); p[6] = (byte)id++;
            Array.Copy(data, o, p, 8, n);
            net.Write(p);
            if (data.Length == 0) break;
        }
    }

    void PreLogin()
    {
        // VERSION, ENCRYPTION (ENCRYPT_NOT_SUP), INSTOPT, MARS
        var opts = new (byte Tok, byte[] Val)[] { (0, new byte[] { 10, 50, 0x06, 0x40, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (4, new byte[] { 0 }) };
        var ms = new MemoryStream();
        int off = opts.Length * 5 + 1;
        foreach (var (tok, val) in opts) { ms.WriteByte(tok); ms.WriteByte((byte)(off >> 8)); ms.WriteByte((byte)off); ms.WriteByte(0); ms.WriteByte((byte)val.Length); off += val.Length; }
        ms.WriteByte(0xFF);
        foreach (var o in opts) ms.Write(o.Val);
        SendRaw(ms.ToArray());
    }

    static string LoginString(byte[] d, int at)
    {
        int off = BitConverter.ToUInt16(d, at), len = BitConverter.ToUInt16(d, at + 2);
        return Encoding.Unicode.GetString(d, off, len * 2);
    }

    bool Login(byte[] d, TdsWriter w)
    {
        int size = BitConverter.ToInt32(d, 8);
        string user = LoginString(d, 40), db = LoginString(d, 68);
        int poff = BitConverter.ToUInt16(d, 44), plen = BitConverter.ToUInt16(d, 46);
        var pw = new byte[plen * 2];
        for (int i = 0; i < pw.Length; i++) { int x = d[poff + i] ^ 0xA5; pw[i] = (byte)(((x & 0x0F) << 4) | (x >> 4)); }
        if (user != cfg.User || Encoding.Unicode.GetString(pw) != cfg.Password)
        {
            w.Error(18456, 14, $"Login failed for user '{user}'.");
            w.Done(0xFD, 2, 0, -1); w.Finish();
            return false;
        }
        if (db == "") db = cfg.DefaultDatabase;
        try { session = new Session(cfg, db); }
        catch (Exception e)
        {
            w.Error(4060, 11, $"Cannot open database \"{db}\" requested by the login. The login failed. ({e.Message})");
            w.Done(0xFD, 2, 0, -1); w.Finish();
            return false;
        }
        if (size >= 512 && size <= 32767) packetSize = size;
        w.EnvChange(1, db, "master");
        w.EnvChange(7, Collation, new byte[0]);
        w.EnvChange(2, "us_english", "");
        var b = w.W;
        string prog = "Microsoft SQL Server";
        b.Write((byte)0xAD); b.Write((ushort)(1 + 4 + 1 + prog.Length * 2 + 4));
        b.Write((byte)1); b.Write(new byte[] { 0x74, 0, 0, 4 }); TdsWriter.BVarChar(b, prog); b.Write(new byte[] { 10, 50, 0x06, 0x40 });
        w.EnvChange(4, packetSize.ToString(), packetSize.ToString());
        w.Done(0xFD, 0, 0, -1);
        return true;
    }

    static int Headers(byte[] d) => d.Length >= 4 ? BitConverter.ToInt32(d, 0) : 0;

    void Transaction(byte[] d, TdsWriter w)
    {
        int p = Headers(d);
        int req = BitConverter.ToUInt16(d, p);
        try
        {
            // Transaction names, isolation levels and the begin-new-transaction flag in the
            // request are not read. A rollback always ends the whole transaction, a save always
            // uses one fixed savepoint name, and other request types are acknowledged without
            // doing anything.
            if (req == 5)
            {
                session.Exec("BEGIN");
                txId = BitConverter.GetBytes(++txCounter);
                w.EnvChange(8, txId, new byte[0]);
            }
            else if (req == 7 || req == 8)
            {
                session.Exec(req == 7 ? "COMMIT" : "ROLLBACK");
                w.EnvChange((byte)(req == 7 ? 9 : 10), new byte[0], txId);
            }
            else if (req == 9) session.Exec("SAVEPOINT sp");
            w.Done(0xFD, 0, 0, -1);
        }
        catch (Exception e) { w.Error(50000, 16, e.Message); w.Done(0xFD, 2, 0, -1); }
    }

    // RPC: sp_executesql (@stmt, @params, values...) or a stored procedure called by name
    void Rpc(byte[] d, TdsWriter w)
    {
        var r = new BinaryReader(new MemoryStream(d, Headers(d), d.Length - Headers(d)), Encoding.Unicode);
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            int nl = r.ReadUInt16();
            string name = nl == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "sp_unknown") : new string(r.ReadChars(nl));
            r.ReadUInt16();
            var ps = new List<Param>();
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                int sep = d[Headers(d) + (int)r.BaseStream.Position];
                if (sep == 0xFF || sep == 0x80 || sep == 0xFE) { r.ReadByte(); break; }
                string pn = new string(r.ReadChars(r.ReadByte()));
                // The status flags are skipped, so output parameters go in as plain values and
                // never come back in RETURNVALUE tokens, as SQL Server would send them.
                r.ReadByte();
                var (v, t) = TdsValues.Read(r);
                ps.Add(new Param(pn, v, t));
            }
            if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                session.Run((string)ps[0].Value, ps.Skip(2).ToList(), w, true);
                w.ReturnStatus(0);
                w.Done(0xFE, 0, 0xE0, -1);
            }
            else session.CallProc(name, ps, w, true);
        }
    }
}
