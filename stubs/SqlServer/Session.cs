// Stand-in for SQL Server (this project's tests and start): runs one TDS session's T-SQL on PostgreSQL and writes the replies.
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStub;

sealed partial class Session : IDisposable
{
    readonly Settings cfg;
    public readonly NpgsqlConnection Pg;
    public readonly string Catalog;
    bool inTx;
    // a RESTORE re-creates the database's types: every session reloads them before its next statement
    static int typesVersion;
    int myTypesVersion;

    public Session(Settings s, string catalog)
    {
        cfg = s; Catalog = catalog;
        Pg = new NpgsqlConnection(s.PgConnection(catalog));
        Pg.Open();
        myTypesVersion = typesVersion;
    }

    public static void TypesChanged() => Interlocked.Increment(ref typesVersion);

    public void Dispose() => Pg.Dispose();

    public void Exec(string sql)
    {
        using var c = new NpgsqlCommand(sql, Pg);
        c.ExecuteNonQuery();
        if (sql == "BEGIN") inTx = true; else if (sql is "COMMIT" or "ROLLBACK") inTx = false;
    }

    // pooled connection reused by the client: leave no transaction behind
    public void Reset() { if (inTx) Exec("ROLLBACK"); }

    public void Batch(string tsql, TdsWriter w) => Run(tsql, new List<Param>(), w, false);

    static readonly Regex SetOption = new(@"\bSET\s+(NOCOUNT|ANSI_NULLS|ANSI_PADDING|ANSI_WARNINGS|ANSI_NULL_DFLT_ON|QUOTED_IDENTIFIER|ARITHABORT|XACT_ABORT|FMTONLY|NO_BROWSETABLE|CONCAT_NULL_YIELDS_NULL|DATEFORMAT|DATEFIRST|LANGUAGE|TEXTSIZE|IMPLICIT_TRANSACTIONS|NUMERIC_ROUNDABORT|LOCK_TIMEOUT|DEADLOCK_PRIORITY|TRANSACTION\s+ISOLATION\s+LEVEL\s+(READ\s+\w+|REPEATABLE\s+READ)|TRANSACTION\s+ISOLATION\s+LEVEL)\s+[\w-]+\s*;?", RegexOptions.IgnoreCase);
    static readonly Regex Comments = new(@"^(\s+|--[^\n]*\n?|/\*.*?\*/)*", RegexOptions.Singleline);

    // One T-SQL batch (or procedure body, inProc): special statements here, the rest through the translator to PostgreSQL.
    public bool Run(string tsql, List<Param> ps, TdsWriter w, bool inProc)
    {
        byte doneTok = (byte)(inProc ? 0xFF : 0xFD);
        string sql = null;
        try
        {
            if (myTypesVersion != typesVersion) { Pg.ReloadTypes(); myTypesVersion = typesVersion; }
            // These SET options are cut out and ignored. SET NOCOUNT ON still leaves row counts in
            // DONE tokens, and isolation levels and XACT_ABORT have no effect, unlike SQL Server,
            // which applies them to the session.
            tsql = SetOption.Replace(tsql, " ");
            string head = Comments.Replace(tsql, "");
            if (Special(head, ps, w, inProc)) return w.LastError == null;
            if (head.Trim().TrimEnd(';').Length == 0) { w.Done(doneTok, 0, 0, -1); return true; }
            sql = Translator.Translate(tsql);
            if (SysFiles.IsMatch(sql)) sql = SysFiles.Replace(sql, SysFilesQuery);
            if (cfg.Trace) Console.WriteLine($"T-SQL: {tsql}\n   PG: {sql}");
            if (string.IsNullOrWhiteSpace(sql)) { w.Done(doneTok, 0, 0, -1); return true; }
            using var cmd = new NpgsqlCommand(sql, Pg) { CommandTimeout = 0 };
            foreach (var p in ps) cmd.Parameters.Add(ToPg(p));
            using var r = cmd.ExecuteReader();
            do
            {
                if (r.FieldCount > 0) WriteResult(r, tsql, w, doneTok);
            } while (r.NextResult());
            var statements = r.Statements.ToList();
            r.Close();
            foreach (var st in statements)
                if (st.StatementType != StatementType.Select) StatementDone(st, w, doneTok);
            TrackTx(sql);
            return true;
        }
        catch (PostgresException e)
        {
            Console.WriteLine($"ERROR {e.SqlState} {e.MessageText}\n  T-SQL: {tsql}\n  PG: {sql}");
            // Only these PostgreSQL states get a matching SQL Server error number. Every other
            // failure is 50000 and the class is always 16, whereas SQL Server reports each error's
            // own number and severity.
            int number = e.SqlState switch { "23505" => 2627, "23503" => 547, "23502" => 515, "42P01" => 208, "42703" => 207, "22012" => 8134, _ => 50000 };
            w.Error(number, 16, e.MessageText);
            w.Done(doneTok, 2, 0, -1);
            return false;
        }
        catch (Exception e) when (e is not IOException)
        {
            Console.WriteLine($"ERROR {e.Message}\n  T-SQL: {tsql}\n  PG: {sql}");
            w.Error(50000, 16, e.Message);
            w.Done(doneTok, 2, 0, -1);
            return false;
        }
    }

    void TrackTx(string sql)
    {
        var s = sql.Trim().TrimEnd(';').Trim().ToUpperInvariant();
        if (s.StartsWith("BEGIN") || s.StartsWith("START TRANSACTION")) inTx = true;
        else if (s.StartsWith("COMMIT") || s.StartsWith("ROLLBACK") && !s.Contains(" TO ")) inTx = false;
    }

    static NpgsqlParameter ToPg(Param p)
    {
        return new NpgsqlParameter(p.Name.StartsWith('@') ? p.Name : "@" + p.Name, p.Value ?? DBNull.Value) { NpgsqlDbType = p.Type };
    }

    static void StatementDone(NpgsqlBatchCommand s, TdsWriter w, byte tok)
    {
        ushort cmd = s.StatementType switch
        {
            StatementType.Insert => 0xC3, StatementType.Update => 0xC5, StatementType.Delete => 0xC4,
            StatementType.Select or StatementType.CreateTableAs => 0xC1, StatementType.Merge => 0xC5, _ => 0
        };
        w.Done(tok, 0, cmd, cmd == 0 ? -1 : (long)s.Rows);
    }

    void WriteResult(NpgsqlDataReader r, string tsql, TdsWriter w, byte doneTok)
    {
        int n = r.FieldCount;
        var schema = r.GetColumnSchema();
        var rows = new List<object[]>();
        while (r.Read())
        {
            var row = new object[n];
            for (int i = 0; i < n; i++)
            {
                try { row[i] = r.GetValue(i); }
                catch (Exception e) when (e is InvalidCastException or NotSupportedException) { row[i] = r.GetFieldValue<string>(i); }
            }
            rows.Add(row);
        }
        var cols = new OutColumn[n];
        for (int i = 0; i < n; i++)
        {
            var sc = schema[i];
            string pgType = r.GetDataTypeName(i);
            string name = Translator.ColumnName(r.GetName(i), tsql);
            var c = cols[i] = new OutColumn { Name = name == "?column?" ? "" : name };
            Type ft = r.GetFieldType(i);
            // Date and timestamp columns all go out as datetime, at its 1/300 second precision.
            // Time, text and other unlisted types go out as nvarchar. SQL Server sends date, time,
            // datetime2, char and varchar columns under their own types.
            if (ft == typeof(bool)) c.Type = 0x68;
            else if (ft == typeof(short)) { c.Type = 0x26; c.Size = 2; }
            else if (ft == typeof(int)) { c.Type = 0x26; c.Size = 4; }
            else if (ft == typeof(long))
            {
                // bigint not read from a table (count(*), sum(int), ...) is int in T-SQL unless it does not fit
                c.Type = 0x26;
                c.Size = sc.TableOID == 0 && rows.All(x => x[i] is not long l || l >= int.MinValue && l <= int.MaxValue) ? 4 : 8;
            }
            else if (ft == typeof(double)) { c.Type = 0x6D; c.Size = 8; }
            else if (ft == typeof(float)) { c.Type = 0x6D; c.Size = 4; }
            else if (ft == typeof(decimal))
            {
                c.Type = 0x6A;
                if (sc.NumericPrecision is int p && p > 0 && p <= 38) { c.Precision = (byte)p; c.Scale = (byte)Math.Min(sc.NumericScale ?? 0, 28); }
                else c.Scale = (byte)Math.Min(rows.Select(x => x[i] is decimal d ? TdsValues.Scale(d) : 0).DefaultIfEmpty(0).Max(), 10);
            }
            else if (ft == typeof(DateTime) || ft == typeof(DateOnly)) c.Type = 0x6F;
            else if (ft == typeof(Guid)) c.Type = 0x24;
            else if (ft == typeof(byte[])) c.Type = 0xA5;
            else
            {
                c.Type = 0xE7;
                c.Size = (pgType.StartsWith("character") && sc.ColumnSize is int sz && sz > 0 && sz <= 4000) ? sz * 2 : 0xFFFF;
            }
        }
        var b = w.W;
        b.Write((byte)0x81); b.Write((ushort)n);
        foreach (var c in cols) c.WriteMeta(b);
        foreach (var row in rows)
        {
            b.Write((byte)0xD1);
            for (int i = 0; i < n; i++) cols[i].WriteValue(b, row[i]);
        }
        w.Done(doneTok, 0, 0xC1, rows.Count);
    }
}
