// Stand-in for SQL Server (this project's tests and start): settings, schema set-up on PostgreSQL, TDS listener.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Npgsql;

namespace SqlServerStub;

sealed class Settings
{
    public string Address { get; set; } = "127.0.0.1";
    public int Port { get; set; } = 14330;
    public string User { get; set; }
    public string Password { get; set; }
    public string Postgres { get; set; }
    public string PgBin { get; set; } = "/usr/lib/postgresql/15/bin";
    public string DefaultDatabase { get; set; } = "RenlaTia";
    public Dictionary<string, string> Databases { get; set; } = new();
    public bool Trace;

    public string PgDatabase(string catalog) =>
        Databases.FirstOrDefault(d => d.Key.Equals(catalog, StringComparison.OrdinalIgnoreCase)).Value ?? catalog.ToLowerInvariant();
    public string PgConnection(string catalog) =>
        new NpgsqlConnectionStringBuilder(Postgres) { Database = PgDatabase(catalog), Enlist = false }.ConnectionString;
}

static class Program
{
    static int Main(string[] args)
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        string schemaDir = null, settingsFile = Path.Combine(AppContext.BaseDirectory, "settings.json");
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--schema") schemaDir = args[i + 1];
            if (args[i] == "--settings") settingsFile = args[i + 1];
        }
        var cfg = JsonSerializer.Deserialize<Settings>(File.ReadAllText(settingsFile), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        cfg.Trace = Environment.GetEnvironmentVariable("SQLSTUB_TRACE") == "1";

        var files = schemaDir != null && Directory.Exists(schemaDir)
            ? Directory.GetFiles(schemaDir, "*.sql").OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal).ToArray() : new string[0];
        foreach (var f in files) Translator.LearnSchema(File.ReadAllText(f));
        if (!SetUp(cfg, files)) return 1;

        var listener = new TcpListener(IPAddress.Parse(cfg.Address), cfg.Port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on {cfg.Address}:{cfg.Port}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => new TdsConnection(client, cfg).Run()) { IsBackground = true }.Start();
        }
    }

    // create the PostgreSQL database when missing and apply the schema files to it, batch by batch (split on GO lines)
    static bool SetUp(Settings cfg, string[] files)
    {
        string db = cfg.PgDatabase(cfg.DefaultDatabase);
        bool created = false;
        using (var c = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(cfg.Postgres) { Database = "postgres", Pooling = false }.ConnectionString))
        {
            c.Open();
            using var q = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = @n", c);
            q.Parameters.AddWithValue("n", db);
            if (q.ExecuteScalar() == null)
            {
                new NpgsqlCommand($"CREATE DATABASE \"{db}\" ENCODING 'UTF8' TEMPLATE template0", c).ExecuteNonQuery();
                created = true;
                c.ChangeDatabase(db);
                new NpgsqlCommand("CREATE EXTENSION IF NOT EXISTS citext", c).ExecuteNonQuery();
                Console.WriteLine($"created database {db}");
            }
        }
        using (var s = new Session(cfg, cfg.DefaultDatabase))
        {
            new NpgsqlCommand(Session.ProcTable, s.Pg).ExecuteNonQuery();
            if (!created) return true;
            foreach (var f in files)
            {
                // A GO line with a repeat count, which sqlcmd accepts, does not match this
                // pattern, so it stays inside the batch text instead of splitting it.
                var batches = Regex.Split(File.ReadAllText(f), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                for (int i = 0; i < batches.Length; i++)
                {
                    if (batches[i].Trim().Length == 0) continue;
                    var w = new TdsWriter();
                    if (!s.Run(batches[i], new List<Param>(), w, false))
                    {
                        Console.WriteLine($"schema {Path.GetFileName(f)} batch {i + 1} failed: {w.LastError}\n{batches[i].Trim()}");
                        s.Dispose();
                        NpgsqlConnection.ClearAllPools();
                        using var c = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(cfg.Postgres) { Database = "postgres", Pooling = false }.ConnectionString);
                        c.Open();
                        // A failed batch drops the whole new database, so batches and files that
                        // already ran are lost too, whereas SQL Server keeps what earlier batches
                        // did.
                        new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{db}\"", c).ExecuteNonQuery();
                        return false;
                    }
                }
                Console.WriteLine($"schema {Path.GetFileName(f)} applied");
            }
        }
        return true;
    }
}
