// Part of the SQL Server stand-in for this project's tests and start: rewrites the T-SQL the site sends into PostgreSQL SQL.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SqlServerStub
{
    public static class Translator
    {
        enum K { Word, Name, Str, Num, Param, Op, Grp }

        class N
        {
            public K K; public string S; public List<N> C;
            public N(K k, string s) { K = k; S = s; }
            public bool Is(string w) => K == K.Word && string.Equals(S, w, StringComparison.OrdinalIgnoreCase);
            public bool IsOp(string o) => K == K.Op && S == o;
        }

        static N W(string s) => new N(K.Word, s);
        static N G(List<N> c) => new N(K.Grp, "()") { C = c };

        // ---------- schema knowledge ----------
        static readonly ConcurrentDictionary<string, string> ColCase = new ConcurrentDictionary<string, string>();
        static readonly ConcurrentDictionary<string, string> Identity = new ConcurrentDictionary<string, string>();

        public static void LearnSchema(string tsqlScript)
        {
            foreach (var st in Split(Tree(Lex(tsqlScript))))
                if (st.Count > 3 && st[0].Is("CREATE") && st[1].Is("TABLE")) Learn(st);
        }

        static void Learn(List<N> st)
        {
            int i = 2; string table = TableName(st, ref i);
            if (i >= st.Count || st[i].K != K.Grp) return;
            foreach (var def in SplitComma(st[i].C))
            {
                if (def.Count < 2 || def[0].K == K.Word && IsConstraintWord(def[0].S)) continue;
                string col = def[0].S;
                ColCase.TryAdd(col.ToLowerInvariant(), col);
                if (def.Any(n => n.Is("IDENTITY"))) Identity[table] = col.ToLowerInvariant();
            }
        }

        static bool IsConstraintWord(string s) => new[] { "CONSTRAINT", "PRIMARY", "UNIQUE", "FOREIGN", "CHECK", "INDEX" }.Contains(s.ToUpperInvariant());

        static string TableName(List<N> st, ref int i)
        {
            string name = st[i].S;
            while (i + 2 < st.Count && st[i + 1].IsOp(".")) { i += 2; name = st[i].S; }
            i++;
            return name.ToLowerInvariant();
        }

        // ---------- column names ----------
        static readonly ConcurrentDictionary<string, List<(string, bool)>> NameCache = new ConcurrentDictionary<string, List<(string, bool)>>();

        public static string ColumnName(string pgColumnName, string tsql)
        {
            if (pgColumnName == "?column?") return "";
            var names = NameCache.GetOrAdd(tsql ?? "", t =>
            {
                var toks = Lex(t); var r = new List<(string, bool)>();
                for (int i = 0; i < toks.Count; i++)
                {
                    if (toks[i].K != K.Word && toks[i].K != K.Name) continue;
                    bool alias = i > 0 && toks[i - 1].Is("AS") ||
                                 i + 1 < toks.Count && toks[i + 1].IsOp("=") && i > 0 && (toks[i - 1].IsOp(",") || toks[i - 1].Is("SELECT"));
                    r.Add((toks[i].S, alias));
                }
                return r;
            });
            string lower = pgColumnName.ToLowerInvariant();
            foreach (var (s, a) in names) if (a && s.ToLowerInvariant() == lower) return s;
            foreach (var (s, a) in names) if (s.ToLowerInvariant() == lower) return s;
            return ColCase.TryGetValue(lower, out var c) ? c : pgColumnName;
        }

        // ---------- lexer / tree ----------
        static List<N> Lex(string s)
        {
            var r = new List<N>(); int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
                if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; continue; }
                if (c == '\'' || (c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'')
                {
                    if (c != '\'') i++;
                    var sb = new StringBuilder(); i++;
                    // A string literal with no closing quote takes the rest of the text without
                    // complaint here. SQL Server rejects the batch with an unclosed quotation mark
                    // error.
                    while (i < n) { if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; } sb.Append(s[i++]); }
                    r.Add(new N(K.Str, sb.ToString())); continue;
                }
                if (c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : '"'; int e = s.IndexOf(close, i + 1); if (e < 0) e = n;
                    r.Add(new N(K.Name, s.Substring(i + 1, e - i - 1))); i = e + 1; continue;
                }
                if (c == '@')
                {
                    int b = i; i++; if (i < n && s[i] == '@') i++;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$' || s[i] == '#')) i++;
                    string p = s.Substring(b, i - b);
                    if (p.StartsWith("@@")) r.Add(new N(K.Word, p)); else r.Add(new N(K.Param, p));
                    continue;
                }
                if (char.IsDigit(c) || c == '.' && i + 1 < n && char.IsDigit(s[i + 1]))
                {
                    int b = i;
                    if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X')) { i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++; r.Add(new N(K.Num, s.Substring(b, i - b))); continue; }
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+')) { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                    r.Add(new N(K.Num, s.Substring(b, i - b))); continue;
                }
                if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    int b = i; i++;
                    while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$' || s[i] == '#')) i++;
                    string w = s.Substring(b, i - b);
                    r.Add(w[0] == '#' ? new N(K.Name, w) : new N(K.Word, w)); continue;
                }
                string two = i + 1 < n ? s.Substring(i, 2) : "";
                if (new[] { "<=", ">=", "<>", "!=", "!<", "!>", "+=", "-=", "*=", "/=", "||", "::" }.Contains(two)) { r.Add(new N(K.Op, two)); i += 2; continue; }
                r.Add(new N(K.Op, c.ToString())); i++;
            }
            return r;
        }

        static List<N> Tree(List<N> toks)
        {
            var stack = new Stack<List<N>>(); var cur = new List<N>();
            foreach (var t in toks)
            {
                if (t.IsOp("(")) { stack.Push(cur); cur = new List<N>(); }
                else if (t.IsOp(")")) { if (stack.Count == 0) throw new Exception("Incorrect syntax near ')'."); var g = G(cur); cur = stack.Pop(); cur.Add(g); }
                else cur.Add(t);
            }
            // Parentheses left open at the end are closed silently here. SQL Server reports a
            // syntax error for them, although an unmatched ')' does throw above.
            while (stack.Count > 0) { var g = G(cur); cur = stack.Pop(); cur.Add(g); }
            return cur;
        }

        static readonly HashSet<string> SetOptions = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "NOCOUNT", "ANSI_NULLS", "QUOTED_IDENTIFIER", "IDENTITY_INSERT", "ANSI_PADDING", "ANSI_WARNINGS", "ARITHABORT",
            "XACT_ABORT", "DATEFORMAT", "LANGUAGE", "CONCAT_NULL_YIELDS_NULL", "NUMERIC_ROUNDABORT", "TRANSACTION", "DATEFIRST", "ROWCOUNT" };

        static List<List<N>> Split(List<N> nodes)
        {
            var res = new List<List<N>>(); var cur = new List<N>();
            for (int i = 0; i < nodes.Count; i++)
            {
                var n = nodes[i];
                if (n.IsOp(";")) { if (cur.Count > 0) res.Add(cur); cur = new List<N>(); continue; }
                if (cur.Count > 0 && n.K == K.Word && StartsStatement(cur, nodes, i)) { res.Add(cur); cur = new List<N>(); }
                cur.Add(n);
            }
            if (cur.Count > 0) res.Add(cur);
            return res;
        }

        static bool StartsStatement(List<N> cur, List<N> nodes, int i)
        {
            var n = nodes[i]; var prev = nodes[i - 1]; var first = cur[0];
            if (first.Is("CREATE") && cur.Count > 1 && (cur[1].Is("FUNCTION") || cur[1].Is("PROCEDURE") || cur[1].Is("PROC") || cur[1].Is("VIEW") || cur[1].Is("TRIGGER"))) return false;
            switch (n.S.ToUpperInvariant())
            {
                case "INSERT": case "DROP": case "ALTER": case "TRUNCATE": case "DECLARE": case "EXEC": case "EXECUTE": case "PRINT": case "CREATE": case "IF": case "WHILE":
                    return !(first.Is("DROP") && n.Is("IF"));
                case "UPDATE": case "DELETE":
                    return !(prev.Is("ON") || prev.Is("FOR"));
                case "SET":
                    return i + 1 < nodes.Count && (nodes[i + 1].K == K.Word && SetOptions.Contains(nodes[i + 1].S) || nodes[i + 1].K == K.Param && !first.Is("UPDATE"));
                case "SELECT":
                    if (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT")) return false;
                    if (first.Is("INSERT") && !cur.Any(x => x.Is("VALUES"))) return false;
                    return true;
            }
            return false;
        }

        // ---------- translate ----------
        public static string Translate(string tsql)
        {
            var nodes = Tree(Lex(tsql));
            Normalize(nodes);
            // a procedure body wrapped in BEGIN ... END
            if (nodes.Count > 1 && nodes[0].Is("BEGIN") && !nodes[1].Is("TRAN") && !nodes[1].Is("TRANSACTION") && nodes[nodes.Count - 1].Is("END"))
                nodes = nodes.GetRange(1, nodes.Count - 2);
            var outp = new List<string>(); bool prelude = false;
            var stmts = Split(nodes);
            foreach (var st in stmts)
            {
                if (st[0].Is("CREATE") && st.Count > 1 && (st[1].Is("TABLE") || st[1].Is("FUNCTION")) && !prelude) { outp.Add(Prelude); prelude = true; }
                string s = Stmt(st);
                if (!string.IsNullOrWhiteSpace(s)) outp.Add(s);
            }
            return string.Join(";\n", outp);
        }

        static void Normalize(List<N> l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                var n = l[i];
                if (n.K == K.Grp) { Normalize(n.C); continue; }
                // dbo. prefixes and WITH (NOLOCK)
                if ((n.K == K.Word || n.K == K.Name) && n.S.Equals("dbo", StringComparison.OrdinalIgnoreCase) && i + 1 < l.Count && l[i + 1].IsOp(".")) { l.RemoveRange(i, 2); i--; continue; }
                if (n.Is("WITH") && i + 1 < l.Count && l[i + 1].K == K.Grp && l[i + 1].C.Count > 0 && l[i + 1].C.All(x => x.Is("NOLOCK") || x.IsOp(","))) { l.RemoveRange(i, 2); i--; continue; }
                if (n.Is("COLLATE") && i + 1 < l.Count)
                {
                    string coll = l[i + 1].S;
                    // Any COLLATE clause other than a case-sensitive Chinese_PRC one is dropped,
                    // so the column or expression keeps its default comparison. SQL Server applies
                    // whatever collation is named, for example a case-sensitive Latin1 one.
                    if (coll.StartsWith("Chinese_PRC", StringComparison.OrdinalIgnoreCase) && coll.IndexOf("_CS", StringComparison.OrdinalIgnoreCase) >= 0) l[i + 1] = new N(K.Name, "\u0001zh-x-icu");
                    else { l.RemoveRange(i, 2); i--; }
                    continue;
                }
                if (n.Is("@@IDENTITY") || n.Is("SCOPE_IDENTITY") && i + 1 < l.Count && l[i + 1].K == K.Grp)
                {
                    if (n.Is("SCOPE_IDENTITY")) l.RemoveAt(i + 1);
                    // Both @@IDENTITY and SCOPE_IDENTITY() become PostgreSQL lastval(). That gives
                    // the last value taken from any sequence in the session, and it raises an
                    // error if no sequence has been used yet. SQL Server returns NULL when nothing
                    // was inserted. SCOPE_IDENTITY also ignores identity values generated by
                    // triggers or other scopes.
                    l[i] = W("CAST"); l.Insert(i + 1, G(new List<N> { W("lastval"), G(new List<N>()), W("AS"), W("numeric(38,0)") }));
                }
            }
        }

        static string Stmt(List<N> st)
        {
            var f = st[0];
            if (f.Is("SET"))
            {
                // Every SET statement except SET IDENTITY_INSERT ... OFF translates to an empty
                // string, so options such as NOCOUNT, XACT_ABORT or ROWCOUNT have no effect here,
                // and neither does a SET @variable at batch level. SQL Server applies each of them
                // to the session. IDENTITY_INSERT ON is also dropped because the columns are
                // GENERATED BY DEFAULT, which accepts explicit identity values at any time. SQL
                // Server rejects such values unless IDENTITY_INSERT is ON for that table.
                if (st.Count > 2 && st[1].Is("IDENTITY_INSERT") && st.Last().Is("OFF")) { int i = 2; return SetVal(TableName(st, ref i)); }
                return "";
            }
            // PRINT produces nothing here. SQL Server sends the text to the client as an
            // informational message.
            if (f.Is("PRINT") || f.Is("GO")) return "";
            if (f.Is("CREATE") && st.Count > 1)
            {
                if (st[1].Is("TABLE")) return CreateTable(st);
                if (st[1].Is("FUNCTION")) return CreateFunction(st);
                if (st.Any(x => x.Is("INDEX")))
                    return Render(st.Where(x => !x.Is("CLUSTERED") && !x.Is("NONCLUSTERED")).ToList());
            }
            if (f.Is("ALTER") && st.Count > 6 && st[1].Is("TABLE"))
            {
                int i = 2; string t = TableName(st, ref i);
                int d = st.FindIndex(x => x.Is("DEFAULT")), fo = st.FindIndex(x => x.Is("FOR"));
                if (d > 0 && fo > d) return "ALTER TABLE " + t + " ALTER COLUMN " + Ident(st[fo + 1]) + " SET DEFAULT " + Render(Rw(st.GetRange(d + 1, fo - d - 1), false));
                return Render(Rw(st.Where(x => !x.Is("CLUSTERED") && !x.Is("NONCLUSTERED")).ToList(), false));
            }
            if (f.Is("DELETE") && st.Count > 1 && !st[1].Is("FROM")) st.Insert(1, W("FROM"));
            if (f.Is("INSERT") && st.Count > 1 && !st[1].Is("INTO")) st.Insert(1, W("INTO"));
            string sql = Render(Rw(st, true));
            if (f.Is("INSERT") && st.Count > 3)
            {
                int i = 2; string t = TableName(st, ref i);
                if (Identity.TryGetValue(t, out var idc) && i < st.Count && st[i].K == K.Grp && st[i].C.Any(x => (x.K == K.Word || x.K == K.Name) && x.S.ToLowerInvariant() == idc))
                    sql += ";\n" + SetVal(t);
            }
            return sql;
        }

        static string SetVal(string t)
        {
            if (!Identity.TryGetValue(t, out var c)) return "";
            return "DO $sv$BEGIN PERFORM setval(pg_get_serial_sequence('" + t + "','" + c + "'), m) FROM (SELECT max(" + c + ") AS m FROM " + t + ") x WHERE m IS NOT NULL; END$sv$";
        }

        // ---------- CREATE TABLE ----------
        static string CreateTable(List<N> st)
        {
            Learn(st);
            int i = 2; string table = TableName(st, ref i);
            var defs = new List<string>();
            foreach (var def in SplitComma(st[i].C))
            {
                if (def.Count == 0) continue;
                if (def[0].K == K.Word && IsConstraintWord(def[0].S))
                {
                    var d = new List<N>();
                    for (int j = 0; j < def.Count; j++)
                    {
                        var x = def[j];
                        if (x.Is("CLUSTERED") || x.Is("NONCLUSTERED")) continue;
                        if (x.Is("WITH") && j + 1 < def.Count && def[j + 1].K == K.Grp) { j++; continue; }
                        if (x.Is("ON") && j + 1 < def.Count && (def[j + 1].K == K.Name || def[j + 1].K == K.Word) && def[j + 1].S.Equals("PRIMARY", StringComparison.OrdinalIgnoreCase)) { j++; continue; }
                        if (x.K == K.Grp) x = G(x.C.Where(y => !y.Is("ASC") && !y.Is("DESC")).ToList());
                        d.Add(x);
                    }
                    defs.Add(Render(d)); continue;
                }
                var sb = new StringBuilder(Ident(def[0]));
                int k = 1; string type = TypeAt(def, ref k, true);
                sb.Append(' ').Append(type);
                for (; k < def.Count; k++)
                {
                    var x = def[k];
                    if (x.Is("IDENTITY"))
                    {
                        string seed = "1", inc = "1";
                        if (k + 1 < def.Count && def[k + 1].K == K.Grp) { var a = SplitComma(def[k + 1].C); if (a.Count == 2) { seed = Render(a[0]); inc = Render(a[1]); } k++; }
                        sb.Append(" GENERATED BY DEFAULT AS IDENTITY (START WITH " + seed + " INCREMENT BY " + inc + ")");
                    }
                    else if (x.Is("CONSTRAINT")) k++;
                    else if (x.Is("DEFAULT"))
                    {
                        int e = k + 1; var expr = new List<N>();
                        while (e < def.Count && !(def[e].Is("NOT") || def[e].Is("NULL") || def[e].Is("CONSTRAINT") || def[e].Is("PRIMARY") || def[e].Is("UNIQUE") || def[e].Is("IDENTITY") || def[e].Is("CHECK") || def[e].Is("REFERENCES"))) expr.Add(def[e++]);
                        sb.Append(" DEFAULT " + Render(Rw(expr, false))); k = e - 1;
                    }
                    else if (x.Is("CLUSTERED") || x.Is("NONCLUSTERED") || x.Is("ROWGUIDCOL")) { }
                    else if (x.Is("COLLATE")) k++;
                    else sb.Append(' ').Append(Render(new List<N> { x }));
                }
                defs.Add(sb.ToString());
            }
            return "CREATE TABLE " + table + " (\n  " + string.Join(",\n  ", defs) + "\n)";
        }

        // reads a SQL Server type at def[k] (name plus optional (n)/(p,s)/(max)); returns the PG type
        static string TypeAt(List<N> def, ref int k, bool ci)
        {
            string name = def[k].S.ToLowerInvariant(); k++;
            List<string> args = null;
            if (k < def.Count && def[k].K == K.Grp) { args = SplitComma(def[k].C).Select(a => Render(a).ToLowerInvariant()).ToList(); k++; }
            if (name == "double" && k < def.Count && def[k].Is("PRECISION")) k++;
            return MapType(name, args, ci);
        }

        static string MapType(string name, List<string> args, bool ci)
        {
            switch (name)
            {
                case "int": case "integer": return "integer";
                case "bigint": return "bigint";
                // tinyint maps to smallint, so negative values and values above 255 are stored
                // here. SQL Server rejects them with an overflow error.
                case "smallint": case "tinyint": return "smallint";
                case "bit": return "boolean";
                case "decimal": case "numeric": return "numeric" + (args != null ? "(" + string.Join(",", args) + ")" : "(18,0)");
                case "money": return "numeric(19,4)";
                case "smallmoney": return "numeric(10,4)";
                case "float": return args != null && int.TryParse(args[0], out var p) && p <= 24 ? "real" : "double precision";
                case "double": return "double precision";
                case "real": return "real";
                case "datetime": case "datetime2": case "smalldatetime": return "timestamp";
                case "date": return "date";
                case "time": return "time";
                case "datetimeoffset": return "timestamptz";
                case "char": case "nchar": case "varchar": case "nvarchar": case "text": case "ntext": case "sysname": case "xml": case "sql_variant":
                    // With ci set, every character type becomes citext and any declared length is
                    // dropped. A string longer than varchar(n) is therefore stored whole, where
                    // SQL Server raises a truncation error by default.
                    if (ci) return "citext";
                    return args != null && args[0] != "max" && (name == "varchar" || name == "nvarchar") ? "varchar(" + args[0] + ")" : "text";
                // rowversion and timestamp become plain bytea. This column is not filled in or
                // changed automatically when a row changes, unlike SQL Server, which updates a
                // rowversion value on every insert and update of the row.
                case "binary": case "varbinary": case "image": case "rowversion": case "timestamp": return "bytea";
                case "uniqueidentifier": return "uuid";
            }
            return name;
        }

        static bool IsStringType(string name) => new[] { "char", "nchar", "varchar", "nvarchar", "text", "ntext", "sysname" }.Contains(name.ToLowerInvariant());

        // ---------- expressions and queries ----------
        static List<List<N>> SplitComma(List<N> l)
        {
            var r = new List<List<N>>(); var cur = new List<N>();
            foreach (var n in l) { if (n.IsOp(",")) { r.Add(cur); cur = new List<N>(); } else cur.Add(n); }
            r.Add(cur);
            return r;
        }

        static List<N> Join(List<List<N>> parts)
        {
            var r = new List<N>();
            for (int i = 0; i < parts.Count; i++) { if (i > 0) r.Add(new N(K.Op, ",")); r.AddRange(parts[i]); }
            return r;
        }

        static readonly Dictionary<string, string> DateParts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) {
            {"year","year"},{"yy","year"},{"yyyy","year"},{"quarter","quarter"},{"qq","quarter"},{"q","quarter"},
            {"month","month"},{"mm","month"},{"m","month"},{"dayofyear","dayofyear"},{"dy","dayofyear"},{"y","dayofyear"},
            {"day","day"},{"dd","day"},{"d","day"},{"week","week"},{"wk","week"},{"ww","week"},{"weekday","weekday"},{"dw","weekday"},{"w","weekday"},
            {"hour","hour"},{"hh","hour"},{"minute","minute"},{"mi","minute"},{"n","minute"},{"second","second"},{"ss","second"},{"s","second"},
            {"millisecond","millisecond"},{"ms","millisecond"}};

        // rewrites one node sequence (bottom-up); top: the statement level, whose unnamed select items get an empty name
        static List<N> Rw(List<N> l, bool top)
        {
            l = new List<N>(l);
            foreach (var n in l) if (n.K == K.Grp) n.C = Rw(n.C, false);
            // function calls
            for (int i = 0; i + 1 < l.Count; i++)
            {
                var n = l[i];
                if (n.K != K.Word || l[i + 1].K != K.Grp) continue;
                var g = l[i + 1]; var args = SplitComma(g.C);
                switch (n.S.ToLowerInvariant())
                {
                    case "isnull": n.S = "tsql_isnull"; break;
                    case "replace": n.S = "tsql_replace"; break;
                    case "count":
                        l[i] = W("CAST"); l[i + 1] = G(new List<N> { W("count"), g, W("AS"), W("integer") }); break;
                    case "datediff": case "dateadd": case "datepart": case "datename":
                        if (args.Count > 0 && args[0].Count == 1 && (args[0][0].K == K.Word || args[0][0].K == K.Name) && DateParts.TryGetValue(args[0][0].S, out var dp))
                        { args[0] = new List<N> { new N(K.Str, dp) }; g.C = Join(args); }
                        break;
                    case "convert":
                        if (args.Count >= 2)
                        {
                            int k = 0; var tn = args[0][0].S;
                            var targs = args[0].Count > 1 && args[0][1].K == K.Grp ? SplitComma(args[0][1].C).Select(a => Render(a).ToLowerInvariant()).ToList() : null;
                            var repl = CastTo(args[1], tn, targs, args.Count > 2 ? Render(args[2]) : null);
                            l.RemoveRange(i, 2); l.InsertRange(i, repl); k++;
                        }
                        break;
                    case "cast":
                        {
                            int a = g.C.FindLastIndex(x => x.Is("AS"));
                            if (a > 0 && a + 1 < g.C.Count && (g.C[a + 1].K == K.Word || g.C[a + 1].K == K.Name))
                            {
                                var targs = a + 2 < g.C.Count && g.C[a + 2].K == K.Grp ? SplitComma(g.C[a + 2].C).Select(x => Render(x).ToLowerInvariant()).ToList() : null;
                                var tn = g.C[a + 1].S;
                                if (tn.ToLowerInvariant() == "numeric(38,0)" || tn == "integer" || tn == "text") break;
                                var repl = CastTo(g.C.GetRange(0, a), tn, targs, null);
                                l.RemoveRange(i, 2); l.InsertRange(i, repl);
                            }
                        }
                        break;
                    case "newid": n.S = "gen_random_uuid"; break;
                }
            }
            // queries: every SELECT at this level starts a segment ending at UNION/EXCEPT/INTERSECT or the end
            int s = l.FindIndex(x => x.Is("SELECT"));
            if (s < 0) return l;
            var res = l.GetRange(0, s);
            while (s < l.Count)
            {
                int e = s + 1;
                while (e < l.Count && !(l[e].Is("UNION") || l[e].Is("EXCEPT") || l[e].Is("INTERSECT"))) e++;
                res.AddRange(Query(l.GetRange(s, e - s), top));
                if (e >= l.Count) break;
                int ns = e; while (ns < l.Count && !l[ns].Is("SELECT") && l[ns].K != K.Grp) ns++;
                res.AddRange(l.GetRange(e, Math.Min(ns, l.Count) - e));
                s = ns;
                if (s < l.Count && l[s].K == K.Grp) { res.AddRange(l.GetRange(s, l.Count - s)); break; }
            }
            return res;
        }

        static List<N> CastTo(List<N> expr, string tn, List<string> targs, string style)
        {
            var t = tn.ToLowerInvariant();
            if (IsStringType(t))
            {
                var call = new List<N> { W("tsql_str"), G(new List<N> { G(expr), new N(K.Op, ","), new N(K.Num, style ?? "0") }) };
                if (targs != null && targs[0] != "max" && (t == "varchar" || t == "nvarchar" || t == "char" || t == "nchar"))
                    return new List<N> { W("left"), G(call.Concat(new[] { new N(K.Op, ","), new N(K.Num, targs[0]) }).ToList()) };
                return call;
            }
            return new List<N> { W("CAST"), G(new List<N> { G(expr), W("AS"), W(MapType(t, targs, false)) }) };
        }

        static readonly HashSet<string> ClauseEnd = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "INTO", "FROM", "WHERE", "GROUP", "HAVING", "ORDER", "FOR", "OPTION" };

        static List<N> Query(List<N> q, bool top)
        {
            int i = 1; string limit = null;
            var head = new List<N> { q[0] };
            if (i < q.Count && (q[i].Is("DISTINCT") || q[i].Is("ALL"))) head.Add(q[i++]);
            if (i < q.Count && q[i].Is("TOP"))
            {
                i++;
                if (i < q.Count) limit = Render(new List<N> { q[i] }); i++;
                // TOP n PERCENT clears the limit, so all rows come back. SQL Server returns only
                // that percentage of the rows.
                if (i < q.Count && q[i].Is("PERCENT")) { i++; limit = null; }
                // WITH TIES is skipped, so the LIMIT cuts off rows that tie with the last one on
                // the ORDER BY values. SQL Server includes those tied rows.
                if (i + 1 < q.Count && q[i].Is("WITH") && q[i + 1].Is("TIES")) i += 2;
            }
            int le = i; while (le < q.Count && !(q[le].K == K.Word && ClauseEnd.Contains(q[le].S))) le++;
            var items = SplitComma(q.GetRange(i, le - i));
            var rest = q.GetRange(le, q.Count - le);
            // FOR XML PATH('') -> string_agg
            int fx = rest.FindIndex(x => x.Is("FOR"));
            bool xml = fx >= 0 && fx + 1 < rest.Count && rest[fx + 1].Is("XML");
            if (xml) rest.RemoveRange(fx, rest.Count - fx);
            // ORDER BY: SQL Server puts NULLs first when ascending
            int ob = rest.FindIndex(x => x.Is("ORDER"));
            List<N> order = null;
            if (ob >= 0 && ob + 1 < rest.Count && rest[ob + 1].Is("BY"))
            {
                var oitems = SplitComma(rest.GetRange(ob + 2, rest.Count - ob - 2));
                foreach (var it in oitems)
                {
                    if (it.Count == 0 || it.Any(x => x.Is("NULLS"))) continue;
                    it.AddRange(it.Last().Is("DESC") ? new[] { W("NULLS"), W("LAST") } : new[] { W("NULLS"), W("FIRST") });
                }
                order = Join(oitems);
                rest.RemoveRange(ob, rest.Count - ob);
            }
            // SELECT ... INTO t FROM -> CREATE TABLE t AS
            List<N> into = null;
            if (rest.Count > 1 && rest[0].Is("INTO")) { into = new List<N> { rest[1] }; rest.RemoveRange(0, 2); }
            for (int k = 0; k < items.Count; k++)
            {
                var it = items[k];
                if (it.Count > 2 && (it[0].K == K.Word || it[0].K == K.Name) && it[1].IsOp("="))
                    items[k] = it.Skip(2).Concat(new[] { W("AS"), it[0] }).ToList();
                else if (top && !xml && into == null && it.Count > 0 && !HasName(it))
                    items[k] = it.Concat(new[] { W("AS"), new N(K.Name, "\u0001?column?") }).ToList();
            }
            var r = new List<N>();
            if (into != null)
            {
                r.Add(W("CREATE"));
                if (into[0].S.StartsWith("#")) r.Add(W("TEMP"));
                r.Add(W("TABLE")); r.AddRange(into); r.Add(W("AS"));
            }
            r.AddRange(head);
            if (xml)
            {
                var parts = items.Select(it =>
                {
                    var e = it;
                    int a = e.FindLastIndex(x => x.Is("AS")); if (a > 0) e = e.GetRange(0, a);
                    return new List<N> { W("CAST"), G(new List<N> { G(e), W("AS"), W("text") }) };
                }).ToList();
                var cat = new List<N>();
                foreach (var p in parts) { if (cat.Count > 0) cat.Add(new N(K.Op, "||")); cat.AddRange(p); }
                var agg = new List<N>(cat) { new N(K.Op, ","), new N(K.Str, "") };
                if (order != null) { agg.Add(W("ORDER")); agg.Add(W("BY")); agg.AddRange(order); order = null; }
                r.Add(W("string_agg")); r.Add(G(agg));
            }
            else r.AddRange(Join(items));
            r.AddRange(rest);
            if (order != null) { r.Add(W("ORDER")); r.Add(W("BY")); r.AddRange(order); }
            if (limit != null) { r.Add(W("LIMIT")); r.Add(new N(K.Num, limit)); }
            return r;
        }

        // a select item that already has a name: a column, *, or an alias
        static bool HasName(List<N> it)
        {
            if (it.Count == 1) return it[0].K == K.Word || it[0].K == K.Name || it[0].IsOp("*");
            if (it.Count >= 3 && it.Count % 2 == 1)
            {
                bool path = true;
                for (int j = 0; j < it.Count; j++)
                    path &= j % 2 == 1 ? it[j].IsOp(".") : it[j].K == K.Word || it[j].K == K.Name || it[j].IsOp("*");
                if (path) return true;
            }
            var last = it[it.Count - 1]; var prev = it[it.Count - 2];
            if (last.K == K.Str && prev.Is("AS")) { it[it.Count - 1] = new N(K.Name, last.S); return true; }
            if ((last.K == K.Word || last.K == K.Name) && !last.Is("END") && !last.Is("NULL"))
                return prev.Is("AS") || prev.K == K.Grp || prev.K == K.Word && !prev.Is("ELSE") && !prev.Is("THEN") || prev.K == K.Name || prev.K == K.Str || prev.K == K.Num;
            return false;
        }

        // ---------- CREATE FUNCTION ----------
        static string CreateFunction(List<N> st)
        {
            int i = 2; string name = TableName(st, ref i);
            var ps = new List<string>();
            if (i < st.Count && st[i].K == K.Grp)
            {
                foreach (var p in SplitComma(st[i].C))
                {
                    if (p.Count < 2) continue;
                    int k = 1; if (p[k].Is("AS")) k++;
                    ps.Add(Var(p[0].S) + " " + TypeAt(p, ref k, false));
                }
                i++;
            }
            if (!st[i].Is("RETURNS")) throw new Exception("CREATE FUNCTION: RETURNS expected");
            i++;
            // Table-valued functions throw here. SQL Server supports both inline and
            // multi-statement table-valued functions.
            if (st[i].Is("TABLE")) throw new Exception("CREATE FUNCTION: only scalar functions are supported");
            string rtype = TypeAt(st, ref i, true);
            while (i < st.Count && !st[i].Is("AS")) i++;
            i++;
            var fx = new Fn();
            var body = new StringBuilder();
            int j = i;
            while (j < st.Count) body.Append(FnStmt(st, ref j, fx, "  "));
            return "CREATE OR REPLACE FUNCTION " + name + "(" + string.Join(", ", ps) + ") RETURNS " + rtype + " LANGUAGE plpgsql AS $tsqlfn$\n" +
                   (fx.Decl.Count > 0 ? "DECLARE\n" + string.Concat(fx.Decl.Select(d => "  " + d + ";\n")) : "") +
                   "BEGIN\n" + body + "END\n$tsqlfn$";
        }

        class Fn { public List<string> Decl = new List<string>(); }

        static string Var(string p) => "p_" + p.TrimStart('@').ToLowerInvariant();

        static readonly HashSet<string> FnKw = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "DECLARE", "SET", "SELECT", "IF", "ELSE", "WHILE", "RETURN", "BEGIN", "END", "BREAK", "CONTINUE", "INSERT", "UPDATE", "DELETE", "PRINT" };

        // end of an expression starting at i: the next statement keyword outside CASE ... END
        static int ExprEnd(List<N> l, int i)
        {
            int cs = 0;
            for (; i < l.Count; i++)
            {
                var n = l[i];
                if (n.IsOp(";") && cs == 0) return i;
                if (n.K != K.Word) continue;
                if (n.Is("CASE")) cs++;
                else if (n.Is("END") && cs > 0) cs--;
                else if (cs == 0 && FnKw.Contains(n.S)) return i;
            }
            return i;
        }

        static string Ex(List<N> e) => RenderVars(Rw(e, false));

        static string FnStmt(List<N> l, ref int i, Fn fx, string ind)
        {
            while (i < l.Count && l[i].IsOp(";")) i++;
            if (i >= l.Count) return "";
            var n = l[i];
            string kw = n.K == K.Word ? n.S.ToUpperInvariant() : "";
            switch (kw)
            {
                case "BEGIN":
                    {
                        i++; var sb = new StringBuilder();
                        while (i < l.Count && !l[i].Is("END")) sb.Append(FnStmt(l, ref i, fx, ind));
                        i++;
                        return sb.ToString();
                    }
                case "DECLARE":
                    {
                        int e = ExprEnd(l, i + 1); var sb = new StringBuilder();
                        foreach (var d in SplitComma(l.GetRange(i + 1, e - i - 1)))
                        {
                            if (d.Count < 2) continue;
                            int k = 1; if (d[k].Is("AS")) k++;
                            fx.Decl.Add(Var(d[0].S) + " " + TypeAt(d, ref k, true));
                            if (k < d.Count && d[k].IsOp("=")) sb.Append(ind + Var(d[0].S) + " := " + Ex(d.GetRange(k + 1, d.Count - k - 1)) + ";\n");
                        }
                        i = e; return sb.ToString();
                    }
                case "SET":
                    {
                        int e = ExprEnd(l, i + 1);
                        var v = Var(l[i + 1].S); var op = l[i + 2].S; var ex = Ex(l.GetRange(i + 3, e - i - 3));
                        i = e;
                        return ind + v + " := " + (op == "=" ? ex : v + " " + op[0] + " (" + ex + ")") + ";\n";
                    }
                case "SELECT":
                    {
                        int e = ExprEnd(l, i + 1);
                        var q = l.GetRange(i, e - i); i = e;
                        int le = 1; while (le < q.Count && !(q[le].K == K.Word && ClauseEnd.Contains(q[le].S))) le++;
                        var items = SplitComma(q.GetRange(1, le - 1));
                        if (items.All(it => it.Count > 2 && it[0].K == K.Param && it[1].IsOp("=")))
                        {
                            var vars = items.Select(it => Var(it[0].S)).ToList();
                            var nq = new List<N> { q[0] }; nq.AddRange(Join(items.Select(it => it.Skip(2).ToList()).ToList())); nq.AddRange(q.Skip(le));
                            var r = Rw(nq, false);
                            int f = r.FindIndex(x => x.Is("FROM")); var into = W("INTO " + string.Join(", ", vars));
                            if (f < 0) r.Add(into); else r.Insert(f, into);
                            return ind + RenderVars(r) + ";\n";
                        }
                        return ind + "RETURN QUERY " + Ex(q) + ";\n";
                    }
                case "IF":
                case "WHILE":
                    {
                        int e = ExprEnd(l, i + 1); var cond = Ex(l.GetRange(i + 1, e - i - 1)); i = e;
                        var body = FnStmt(l, ref i, fx, ind + "  ");
                        if (kw == "WHILE") return ind + "WHILE " + cond + " LOOP\n" + body + ind + "END LOOP;\n";
                        var sb = new StringBuilder(ind + "IF " + cond + " THEN\n" + body);
                        while (i < l.Count && l[i].IsOp(";")) i++;
                        if (i < l.Count && l[i].Is("ELSE")) { i++; sb.Append(ind + "ELSE\n" + FnStmt(l, ref i, fx, ind + "  ")); }
                        return sb + ind + "END IF;\n";
                    }
                case "RETURN":
                    {
                        int e = ExprEnd(l, i + 1); var ex = e > i + 1 ? " " + Ex(l.GetRange(i + 1, e - i - 1)) : ""; i = e;
                        return ind + "RETURN" + ex + ";\n";
                    }
                case "BREAK": i++; return ind + "EXIT;\n";
                case "CONTINUE": i++; return ind + "CONTINUE;\n";
                case "PRINT": i = ExprEnd(l, i + 1); return "";
                default:
                    {
                        int e = ExprEnd(l, i + 1); var st = l.GetRange(i, e - i); i = e;
                        if (st[0].Is("DELETE") && st.Count > 1 && !st[1].Is("FROM")) st.Insert(1, W("FROM"));
                        return ind + Ex(st) + ";\n";
                    }
            }
        }

        // ---------- rendering ----------
        static readonly HashSet<string> Reserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "all","analyse","analyze","and","any","array","as","asc","asymmetric","both","case","cast","check","collate","column","constraint",
            "create","current_catalog","current_date","current_role","current_time","current_timestamp","current_user","default","deferrable",
            "desc","distinct","do","else","end","except","false","fetch","for","foreign","from","grant","group","having","in","initially",
            "intersect","into","lateral","leading","limit","localtime","localtimestamp","not","null","offset","on","only","or","order","placing",
            "primary","references","returning","select","session_user","some","symmetric","table","then","to","trailing","true","union","unique",
            "user","using","variadic","when","where","window","with","authorization","binary","collation","concurrently","cross","current_schema",
            "freeze","full","ilike","inner","is","isnull","join","left","like","natural","notnull","outer","overlaps","right","similar","tablesample","verbose" };

        static string Ident(N n)
        {
            if (n.K == K.Word) return n.S;
            if (n.S.Length > 0 && n.S[0] == '\u0001') return "\"" + n.S.Substring(1) + "\"";
            string s = n.S.ToLowerInvariant();
            bool plain = s.Length > 0 && (char.IsLetter(s[0]) || s[0] == '_') && s.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '$') && !Reserved.Contains(s);
            return plain ? s : "\"" + s.Replace("\"", "\"\"") + "\"";
        }

        static string Render(List<N> l) => Render(l, false);
        static string RenderVars(List<N> l) => Render(l, true);

        static string Render(List<N> l, bool vars)
        {
            var sb = new StringBuilder(); N prev = null;
            foreach (var n in l)
            {
                bool noSpace = prev == null || prev.IsOp(".") || n.IsOp(".") || n.IsOp(",") || prev.IsOp("::") || n.IsOp("::") || n.K == K.Grp && prev.K == K.Word && !IsKeywordBeforeParen(prev.S);
                if (!noSpace) sb.Append(' ');
                switch (n.K)
                {
                    case K.Grp: sb.Append('(').Append(Render(n.C, vars)).Append(')'); break;
                    case K.Str: sb.Append('\'').Append(n.S.Replace("'", "''")).Append('\''); break;
                    case K.Name: sb.Append(Ident(n)); break;
                    case K.Param: sb.Append(vars ? Var(n.S) : n.S); break;
                    case K.Op: sb.Append(n.S == "!=" ? "<>" : n.S); break;
                    default: sb.Append(n.S); break;
                }
                prev = n;
            }
            return sb.ToString();
        }

        static bool IsKeywordBeforeParen(string w) => new[] { "IN", "AND", "OR", "NOT", "EXISTS", "AS", "ON", "WHERE", "SELECT", "FROM", "VALUES", "THEN", "ELSE", "WHEN", "JOIN", "BY", "INTO" }.Contains(w.ToUpperInvariant());

        // ---------- objects the translated SQL relies on (created with the schema) ----------
        const string Prelude = @"CREATE EXTENSION IF NOT EXISTS citext;
CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp LANGUAGE sql STABLE AS 'SELECT localtimestamp';
CREATE OR REPLACE FUNCTION tsql_isnull(anycompatible, anycompatible) RETURNS anycompatible LANGUAGE sql IMMUTABLE AS 'SELECT coalesce($1, $2)';
CREATE OR REPLACE FUNCTION tsql_isnull(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT coalesce($1, $2 <> 0)';
CREATE OR REPLACE FUNCTION len(text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT length(rtrim($1, '' ''))::integer';
CREATE OR REPLACE FUNCTION charindex(text, text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT strpos(lower($2), lower($1))';
CREATE OR REPLACE FUNCTION charindex(text, text, integer) RETURNS integer LANGUAGE sql IMMUTABLE AS
 'SELECT CASE WHEN p = 0 THEN 0 ELSE p + greatest($3, 1) - 1 END FROM (SELECT strpos(lower(substr($2, greatest($3, 1))), lower($1)) AS p) x';
CREATE OR REPLACE FUNCTION replicate(text, integer) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT CASE WHEN $2 < 0 THEN NULL ELSE repeat($1, $2) END';
CREATE OR REPLACE FUNCTION stuff(text, integer, integer, text) RETURNS text LANGUAGE sql IMMUTABLE AS
 'SELECT CASE WHEN $2 < 1 OR $2 > length($1) OR $3 < 0 THEN NULL ELSE overlay($1 placing coalesce($4, '''') from $2 for $3) END';
CREATE OR REPLACE FUNCTION unicode(text) RETURNS integer LANGUAGE sql IMMUTABLE AS 'SELECT ascii($1)';
CREATE OR REPLACE FUNCTION datediff(text, timestamp, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$
SELECT (CASE $1
 WHEN 'year' THEN extract(year FROM $3) - extract(year FROM $2)
 WHEN 'quarter' THEN (extract(year FROM $3) - extract(year FROM $2)) * 4 + extract(quarter FROM $3) - extract(quarter FROM $2)
 WHEN 'month' THEN (extract(year FROM $3) - extract(year FROM $2)) * 12 + extract(month FROM $3) - extract(month FROM $2)
 WHEN 'week' THEN (($3::date - extract(dow FROM $3)::integer) - ($2::date - extract(dow FROM $2)::integer)) / 7
 WHEN 'hour' THEN extract(epoch FROM date_trunc('hour', $3) - date_trunc('hour', $2)) / 3600
 WHEN 'minute' THEN extract(epoch FROM date_trunc('minute', $3) - date_trunc('minute', $2)) / 60
 WHEN 'second' THEN extract(epoch FROM date_trunc('second', $3) - date_trunc('second', $2))
 WHEN 'millisecond' THEN extract(epoch FROM date_trunc('milliseconds', $3) - date_trunc('milliseconds', $2)) * 1000
 ELSE $3::date - $2::date END)::integer $f$;
CREATE OR REPLACE FUNCTION dateadd(text, integer, timestamp) RETURNS timestamp LANGUAGE sql IMMUTABLE AS $f$
SELECT $3 + CASE $1 WHEN 'year' THEN make_interval(years => $2) WHEN 'quarter' THEN make_interval(months => 3 * $2)
 WHEN 'month' THEN make_interval(months => $2) WHEN 'week' THEN make_interval(weeks => $2) WHEN 'hour' THEN make_interval(hours => $2)
 WHEN 'minute' THEN make_interval(mins => $2) WHEN 'second' THEN make_interval(secs => $2) WHEN 'millisecond' THEN make_interval(secs => $2 / 1000.0)
 ELSE make_interval(days => $2) END $f$;
CREATE OR REPLACE FUNCTION datepart(text, timestamp) RETURNS integer LANGUAGE sql IMMUTABLE AS $f$
SELECT (CASE $1 WHEN 'weekday' THEN extract(dow FROM $2) + 1 WHEN 'dayofyear' THEN extract(doy FROM $2)
 WHEN 'week' THEN (($2::date - extract(dow FROM $2)::integer) - (date_trunc('year', $2)::date - extract(dow FROM date_trunc('year', $2))::integer)) / 7 + 1
 WHEN 'millisecond' THEN extract(milliseconds FROM $2)::integer % 1000
 ELSE extract(epoch FROM $2) * 0 + date_part($1, $2) END)::integer $f$;
CREATE OR REPLACE FUNCTION tsql_str(timestamp, integer) RETURNS text LANGUAGE sql IMMUTABLE AS $f$
SELECT to_char($1, CASE $2 WHEN 1 THEN 'MM/DD/YY' WHEN 101 THEN 'MM/DD/YYYY' WHEN 2 THEN 'YY.MM.DD' WHEN 102 THEN 'YYYY.MM.DD'
 WHEN 3 THEN 'DD/MM/YY' WHEN 103 THEN 'DD/MM/YYYY' WHEN 4 THEN 'DD.MM.YY' WHEN 104 THEN 'DD.MM.YYYY' WHEN 5 THEN 'DD-MM-YY' WHEN 105 THEN 'DD-MM-YYYY'
 WHEN 10 THEN 'MM-DD-YY' WHEN 110 THEN 'MM-DD-YYYY' WHEN 11 THEN 'YY/MM/DD' WHEN 111 THEN 'YYYY/MM/DD' WHEN 12 THEN 'YYMMDD' WHEN 112 THEN 'YYYYMMDD'
 WHEN 8 THEN 'HH24:MI:SS' WHEN 108 THEN 'HH24:MI:SS' WHEN 14 THEN 'HH24:MI:SS:MS' WHEN 114 THEN 'HH24:MI:SS:MS'
 WHEN 20 THEN 'YYYY-MM-DD HH24:MI:SS' WHEN 120 THEN 'YYYY-MM-DD HH24:MI:SS' WHEN 21 THEN 'YYYY-MM-DD HH24:MI:SS.MS' WHEN 121 THEN 'YYYY-MM-DD HH24:MI:SS.MS'
 WHEN 23 THEN 'YYYY-MM-DD' WHEN 126 THEN 'YYYY-MM-DD""T""HH24:MI:SS.MS' ELSE 'Mon FMDD YYYY FMHH12:MIAM' END) $f$;
CREATE OR REPLACE FUNCTION tsql_str(text, integer) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1';
CREATE OR REPLACE FUNCTION tsql_str(numeric, integer) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1::text';
CREATE OR REPLACE FUNCTION tsql_str(double precision, integer) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT $1::text';
CREATE OR REPLACE FUNCTION tsql_str(boolean, integer) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT CASE WHEN $1 THEN ''1'' ELSE ''0'' END';
CREATE OR REPLACE FUNCTION tsql_str(uuid, integer) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT upper($1::text)';
CREATE OR REPLACE FUNCTION ident_current(text) RETURNS numeric LANGUAGE plpgsql AS $f$
DECLARE s text; v numeric;
BEGIN
  SELECT pg_get_serial_sequence(c.table_name, c.column_name) INTO s FROM information_schema.columns c
   WHERE c.table_schema = current_schema() AND c.table_name = lower($1) AND (c.is_identity = 'YES' OR c.column_default LIKE 'nextval%') LIMIT 1;
  IF s IS NULL THEN RETURN NULL; END IF;
  EXECUTE 'SELECT last_value FROM ' || s INTO v;
  RETURN v;
END $f$;
-- REPLACE matches case-insensitively and puts the replacement in as it is (citext's replace reads backslashes in it)
CREATE OR REPLACE FUNCTION tsql_replace(text, text, text) RETURNS text LANGUAGE sql IMMUTABLE STRICT AS
 'SELECT regexp_replace($1, regexp_replace($2, ''([^a-zA-Z_0-9])'', E''\\\\\\1'', ''g''), replace($3, ''\'', ''\\''), ''gi'')';
-- string + string is case-insensitive text (citext), as SQL Server compares it
CREATE OR REPLACE FUNCTION tsql_concat(text, text) RETURNS citext LANGUAGE sql IMMUTABLE AS 'SELECT ($1 || $2)::citext';
CREATE OR REPLACE FUNCTION tsql_bool_eq(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 = ($2 <> 0)';
CREATE OR REPLACE FUNCTION tsql_bool_eq(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT ($1 <> 0) = $2';
CREATE OR REPLACE FUNCTION tsql_bool_ne(boolean, integer) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT $1 <> ($2 <> 0)';
CREATE OR REPLACE FUNCTION tsql_bool_ne(integer, boolean) RETURNS boolean LANGUAGE sql IMMUTABLE AS 'SELECT ($1 <> 0) <> $2';
DO $o$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+' AND oprleft = 'text'::regtype AND oprright = 'text'::regtype AND oprcode = 'tsql_concat'::regproc) THEN
    DROP OPERATOR IF EXISTS + (text, text);
    CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = tsql_concat);
  END IF;
  IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '=' AND oprleft = 'boolean'::regtype AND oprright = 'integer'::regtype) THEN
    CREATE OPERATOR = (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = tsql_bool_eq, COMMUTATOR = =, NEGATOR = <>);
    CREATE OPERATOR = (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = tsql_bool_eq, COMMUTATOR = =, NEGATOR = <>);
    CREATE OPERATOR <> (LEFTARG = boolean, RIGHTARG = integer, FUNCTION = tsql_bool_ne, COMMUTATOR = <>, NEGATOR = =);
    CREATE OPERATOR <> (LEFTARG = integer, RIGHTARG = boolean, FUNCTION = tsql_bool_ne, COMMUTATOR = <>, NEGATOR = =);
  END IF;
  UPDATE pg_cast SET castcontext = 'a' WHERE castsource = 'integer'::regtype AND casttarget = 'boolean'::regtype;
END $o$";
    }
}
