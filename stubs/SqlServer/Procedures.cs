// Stand-in for SQL Server (this project's tests and start): stored procedures (kept in PostgreSQL table stub.procedures), EXEC and other statements handled here.
using System.Globalization;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStub;

sealed partial class Session
{
    public const string ProcTable = "CREATE SCHEMA IF NOT EXISTS stub; CREATE TABLE IF NOT EXISTS stub.procedures (name text PRIMARY KEY, params text NOT NULL, body text NOT NULL)";
    const RegexOptions RO = RegexOptions.IgnoreCase | RegexOptions.Singleline;
    static readonly Regex CreateProc = new(@"^(CREATE|ALTER)\s+PROC(EDURE)?\s+(?<name>[\w\.\[\]]+)\s*(?<params>.*?)\s*\bAS\b(?<body>.*)$", RO);
    static readonly Regex DropProc = new(@"^DROP\s+PROC(EDURE)?\s+(IF\s+EXISTS\s+)?(?<name>[\w\.\[\]]+)\s*;?\s*$", RO);
    static readonly Regex ExecProc = new(@"^EXEC(UTE)?\s+(@\w+\s*=\s*)?(?<name>[\w\.\[\]]+)(?<args>.*?);?\s*$", RO);
    static readonly Regex ParamDecl = new(@"^\s*(?<n>@\w+)\s+(AS\s+)?(?<t>\w+)\s*(\([^)]*\))?\s*(=\s*(?<d>.*?))?\s*(OUT|OUTPUT|READONLY)?\s*$", RO);
    static readonly Regex BeginEnd = new(@"^\s*BEGIN\b(?!\s+TRAN)(?<b>.*)\bEND\s*;?\s*$", RO);

    /// <summary>
    /// Only the last dotted part of the name is kept, and callers lowercase it, so dbo.P and
    /// other.P share one entry here, unlike SQL Server, where procedures in different schemas are
    /// distinct.
    /// </summary>
    static string ProcName(string n) => n.Replace("[", "").Replace("]", "").Split('.')[^1];

    bool Special(string head, List<Param> ps, TdsWriter w, bool inProc)
    {
        byte tok = (byte)(inProc ? 0xFF : 0xFD);
        Match m;
        if ((m = CreateProc.Match(head)).Success)
        {
            string pars = m.Groups["params"].Value.Trim();
            if (pars.StartsWith('(') && pars.EndsWith(')')) pars = pars[1..^1];
            // CREATE and ALTER both upsert here, so CREATE on an existing name replaces it,
            // whereas SQL Server rejects CREATE PROCEDURE when the name already exists.
            using var c = new NpgsqlCommand("INSERT INTO stub.procedures VALUES (@n, @p, @b) ON CONFLICT (name) DO UPDATE SET params = @p, body = @b", Pg);
            c.Parameters.AddWithValue("n", ProcName(m.Groups["name"].Value).ToLowerInvariant());
            c.Parameters.AddWithValue("p", pars);
            c.Parameters.AddWithValue("b", m.Groups["body"].Value);
            c.ExecuteNonQuery();
            w.Done(tok, 0, 0, -1);
            return true;
        }
        if ((m = DropProc.Match(head)).Success)
        {
            // DROP without IF EXISTS on a missing procedure deletes nothing and succeeds here,
            // whereas SQL Server raises an error.
            using var c = new NpgsqlCommand("DELETE FROM stub.procedures WHERE name = @n", Pg);
            c.Parameters.AddWithValue("n", ProcName(m.Groups["name"].Value).ToLowerInvariant());
            c.ExecuteNonQuery();
            w.Done(tok, 0, 0, -1);
            return true;
        }
        if ((m = ExecProc.Match(head)).Success && !head.TrimStart().Substring(4).TrimStart().StartsWith('('))
        {
            var args = new List<Param>();
            foreach (var a in SplitTop(m.Groups["args"].Value))
            {
                var kv = Regex.Match(a, @"^\s*(@\w+)\s*=\s*(.*)$", RO);
                string name = kv.Success ? kv.Groups[1].Value : "", val = kv.Success ? kv.Groups[2].Value : a;
                var v = val.Trim();
                var bound = v.StartsWith('@') ? ps.FirstOrDefault(p => string.Equals(p.Name.TrimStart('@'), v[1..], StringComparison.OrdinalIgnoreCase)) : null;
                if (v.Equals("DEFAULT", StringComparison.OrdinalIgnoreCase)) continue;
                args.Add(new Param(name, bound != null ? bound.Value : Literal(v), NpgsqlDbType.Unknown));
            }
            CallProc(m.Groups["name"].Value, args, w, false);
            return true;
        }
        return Maintenance(head, w, tok);
    }

    public void CallProc(string name, List<Param> args, TdsWriter w, bool rpc)
    {
        string decl = null, body = null;
        using (var c = new NpgsqlCommand("SELECT params, body FROM stub.procedures WHERE name = @n", Pg))
        {
            c.Parameters.AddWithValue("n", ProcName(name).ToLowerInvariant());
            using var r = c.ExecuteReader();
            if (r.Read()) { decl = r.GetString(0); body = r.GetString(1); }
        }
        bool ok = false;
        if (body == null)
        {
            w.Error(2812, 16, $"Could not find stored procedure '{name}'.");
            if (!rpc) w.Done(0xFD, 2, 0, -1);
        }
        else
        {
            var bound = new List<Param>();
            int pos = 0;
            var positional = args.Where(a => a.Name == "").ToList();
            foreach (var d in SplitTop(decl))
            {
                var pm = ParamDecl.Match(d);
                if (!pm.Success) continue;
                string pn = pm.Groups["n"].Value;
                var type = PgType(pm.Groups["t"].Value);
                var arg = args.FirstOrDefault(a => a.Name != "" && string.Equals(a.Name.TrimStart('@'), pn[1..], StringComparison.OrdinalIgnoreCase))
                          ?? (pos < positional.Count ? positional[pos++] : null);
                // A declared parameter with no argument and no default gets NULL here; SQL Server
                // instead fails the call because the expected parameter was not supplied.
                object v = arg != null ? arg.Value : pm.Groups["d"].Success ? Literal(pm.Groups["d"].Value.Trim()) : DBNull.Value;
                bound.Add(new Param(pn, Coerce(v, type), type));
            }
            var be = BeginEnd.Match(Comments.Replace(body, ""));
            ok = Run(be.Success ? be.Groups["b"].Value : body, bound, w, rpc);
        }
        if (rpc) { w.ReturnStatus(ok ? 0 : -6); w.Done(0xFE, (ushort)(ok ? 0 : 2), 0, -1); }
    }

    // split on commas outside quotes and parentheses
    static List<string> SplitTop(string s)
    {
        var list = new List<string>();
        int depth = 0, start = 0; bool q = false;
        for (int i = 0; i < s.Length; i++)
        {
            char ch = s[i];
            if (ch == '\'') q = !q;
            else if (q) continue;
            else if (ch == '(') depth++;
            else if (ch == ')') depth--;
            else if (ch == ',' && depth == 0) { list.Add(s[start..i]); start = i + 1; }
        }
        if (s[start..].Trim().Length > 0) list.Add(s[start..]);
        return list;
    }

    static object Literal(string v)
    {
        if (v.Equals("NULL", StringComparison.OrdinalIgnoreCase)) return DBNull.Value;
        if (v.StartsWith("N'", StringComparison.OrdinalIgnoreCase)) v = v[1..];
        if (v.Length >= 2 && v[0] == '\'' && v[^1] == '\'') return v[1..^1].Replace("''", "'");
        if (long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l)) return l;
        if (decimal.TryParse(v, NumberStyles.Number, CultureInfo.InvariantCulture, out var d)) return d;
        return v;
    }

    static NpgsqlDbType PgType(string t) => t.ToLowerInvariant() switch
    {
        "int" or "integer" => NpgsqlDbType.Integer, "bigint" => NpgsqlDbType.Bigint, "smallint" or "tinyint" => NpgsqlDbType.Smallint,
        "bit" => NpgsqlDbType.Boolean, "datetime" or "smalldatetime" or "datetime2" => NpgsqlDbType.Timestamp, "date" => NpgsqlDbType.Date,
        "decimal" or "numeric" or "money" or "smallmoney" => NpgsqlDbType.Numeric, "float" => NpgsqlDbType.Double, "real" => NpgsqlDbType.Real,
        "uniqueidentifier" => NpgsqlDbType.Uuid, "varbinary" or "binary" or "image" => NpgsqlDbType.Bytea, _ => NpgsqlDbType.Unknown
    };

    static object Coerce(object v, NpgsqlDbType t)
    {
        if (v == null || v is DBNull) return DBNull.Value;
        var ci = CultureInfo.InvariantCulture;
        return t switch
        {
            NpgsqlDbType.Integer => Convert.ToInt32(v, ci), NpgsqlDbType.Bigint => Convert.ToInt64(v, ci), NpgsqlDbType.Smallint => Convert.ToInt16(v, ci),
            NpgsqlDbType.Boolean => v is string s ? s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) : Convert.ToBoolean(v, ci),
            NpgsqlDbType.Timestamp or NpgsqlDbType.Date => Convert.ToDateTime(v, ci), NpgsqlDbType.Numeric => Convert.ToDecimal(v, ci),
            NpgsqlDbType.Double => Convert.ToDouble(v, ci), NpgsqlDbType.Real => Convert.ToSingle(v, ci),
            NpgsqlDbType.Uuid => v is Guid ? v : Guid.Parse(v.ToString()), NpgsqlDbType.Bytea => v,
            _ => v is string ? v : Convert.ToString(v, ci)
        };
    }

    static readonly Regex Backup = new(@"\bBACKUP\s+(DATABASE|LOG)\s+\[?(?<db>[^\]\s]+)\]?\s+TO\s+DISK\s*=\s*N?'(?<file>[^']*)'", RO);
    static readonly Regex Restore = new(@"\bRESTORE\s+(DATABASE|LOG)\s+\[?(?<db>[^\]\s]+)\]?\s+FROM\s+DISK\s*=\s*N?'(?<file>[^']*)'", RO);
    static readonly Regex Shrink = new(@"\bDBCC\s+SHRINKDATABASE\b", RO);
    /// <summary>
    /// SET RECOVERY is accepted and does nothing here, unlike SQL Server, which changes the
    /// database's recovery model.
    /// </summary>
    static readonly Regex Recovery = new(@"^ALTER\s+DATABASE\s+\S+\s+SET\s+RECOVERY\s+\w+\s*;?\s*$", RO);
    static readonly Regex SysFiles = new(@"(\bdbo\.)?""?\bsysfiles\b""?", RegexOptions.IgnoreCase);
    const string SysFilesQuery = "(SELECT CAST(pg_database_size(current_database()) / 8192 AS int) AS size, 1 AS fileid, current_database()::text AS name) AS sysfiles";

    // Sys/Backup.aspx: BACKUP -> pg_dump, RESTORE -> pg_restore --clean, DBCC SHRINKDATABASE -> VACUUM, SET RECOVERY -> nothing to do
    bool Maintenance(string head, TdsWriter w, byte tok)
    {
        Match m;
        // BACKUP writes a pg_dump custom archive rather than a SQL Server backup file, so SQL
        // Server itself cannot restore it.
        if ((m = Backup.Match(head)).Success)
            PgTool("pg_dump", "-Fc", "-f", m.Groups["file"].Value, Database(m));
        else if ((m = Restore.Match(head)).Success)
        {
            PgTool("pg_restore", "--clean", "--if-exists", "--no-owner", "-d", Database(m), m.Groups["file"].Value);
            TypesChanged();
        }
        else if (Shrink.IsMatch(head)) Exec("VACUUM");
        else if (!Recovery.IsMatch(head)) return false;
        w.Done(tok, 0, 0, -1);
        return true;
    }

    // a variable (the page's @DB = DB_NAME()) names the session's own database
    string Database(Match m) => m.Groups["db"].Value.StartsWith("@") ? Pg.Database : cfg.PgDatabase(m.Groups["db"].Value);

    void PgTool(string tool, params string[] args)
    {
        var cs = new NpgsqlConnectionStringBuilder(cfg.Postgres);
        var psi = new System.Diagnostics.ProcessStartInfo(Path.Combine(cfg.PgBin, tool)) { RedirectStandardError = true, RedirectStandardOutput = true };
        foreach (var a in new[] { "-h", cs.Host, "-p", cs.Port.ToString(), "-U", cs.Username }.Concat(args)) psi.ArgumentList.Add(a);
        if (cs.Password != null) psi.Environment["PGPASSWORD"] = cs.Password;
        using var p = System.Diagnostics.Process.Start(psi);
        var err = p.StandardError.ReadToEndAsync();
        p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        if (p.ExitCode != 0) throw new Exception($"{tool} failed: {err.Result.Trim()}");
    }
}
