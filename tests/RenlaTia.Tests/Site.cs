/*
 * Starts the site once per test run and gives each test its own cookie-keeping HTTP client, which
 * signs in, fetches pages, posts Web Forms postbacks and calls page methods as a browser would.
 * Static helpers go around the web tier. They run shell commands from the folder that holds
 * site.sh, SQL through psql against PostgreSQL, and SQLite statements through sqlite3 on the
 * membership store. Test parallelization is turned off for the assembly because every test shares
 * that one site, database and set of accounts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenlaTia.Tests
{
    /// <summary>The running site, started as the README does, and a browser-like client on it.</summary>
    public class Site
    {
        /// <summary>
        /// Static field initializers run before the static constructor body, so Root is set before
        /// Run uses it as the working directory.
        /// </summary>
        public static readonly string Root = FindRoot();
        public static readonly string Url = "http://127.0.0.1:8090";

        /// <summary>
        /// Each instance has its own cookies, so one test can act as several signed-in users.
        /// </summary>
        public readonly CookieContainer Cookies = new CookieContainer();
        public readonly HttpClient Http;

        // Started before any test uses the site, its database or its accounts.
        static Site() => Run("bash", "site.sh", "start");

        public Site()
        {
            // Redirects are not followed, so tests see a 302 and its Location header.
            Http = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = false }) { BaseAddress = new Uri(Url), Timeout = TimeSpan.FromMinutes(3) };
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "site.sh"))) dir = dir.Parent;
            return dir.FullName;
        }

        public static string Run(string file, params string[] args)
        {
            var p = Process.Start(new ProcessStartInfo(file, args) { WorkingDirectory = Root, RedirectStandardOutput = true, RedirectStandardError = true });
            // Reads all of stdout, then stderr, so that the failure message carries both.
            string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
            p.WaitForExit();
            Assert.True(p.ExitCode == 0, file + " " + string.Join(" ", args) + ": " + output);
            return output;
        }

        /// <summary>Runs SQL on the PostgreSQL database behind the stand-in (test set-up and checks); returns rows as text.</summary>
        public static string Sql(string sql) => Run("psql", "-h", "127.0.0.1", "-p", "54320", "-U", "postgres", "-d", "renlatia", "-At", "-v", "ON_ERROR_STOP=1", "-c", sql).Trim();

        /// <summary>Adds a signed-in account (password "pass123", role Oa) with its system_UserDetail row, once.</summary>
        public static void AddUser(string user, string kind = "0001", string station = "00010001")
        {
            // INSERT OR IGNORE here and NOT EXISTS below make repeat calls leave existing rows as
            // they are.
            Run("sqlite3", Path.Combine(Root, "site/App_Data/membership.db"),
                "INSERT OR IGNORE INTO Users (pId, Username, ApplicationName, Email, Password, IsApproved, IsLockedOut, CreationDate, LastActivityDate, LastPasswordChangedDate, LastLockedOutDate, FailedPasswordAttemptCount, FailedPasswordAnswerAttemptCount) VALUES ('" + user + "', '" + user + "', 'RenlaTia', '', 'pass123', 1, 0, '2026-01-01 00:00:00', '2026-01-01 00:00:00', '2026-01-01 00:00:00', '2026-01-01 00:00:00', 0, 0);"
                + "INSERT OR IGNORE INTO UsersInRoles VALUES ('" + user + "', 'Oa', 'RenlaTia');");
            Sql("INSERT INTO system_userdetail (username, truename, kind, station, filesize, msgamount) SELECT '" + user + "', 'T" + user + "', '" + kind + "', '" + station + "', 10, 1 WHERE NOT EXISTS (SELECT 1 FROM system_userdetail WHERE username = '" + user + "')");
        }

        public HttpResponseMessage Get(string path) => Http.GetAsync(path).Result;

        public string GetText(string path)
        {
            var r = Get(path);
            Assert.True(r.StatusCode == HttpStatusCode.OK, path + ": " + r.StatusCode + " " + r.Content.ReadAsStringAsync().Result);
            return r.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Posts a Web Forms page back with its hidden fields, as a browser does.</summary>
        public HttpResponseMessage PostBack(string path, string page, IDictionary<string, string> fields)
        {
            var form = new Dictionary<string, string>();
            // Copies every hidden input, such as __VIEWSTATE, with its value HTML-decoded. The
            // pattern needs type="hidden" as the first attribute, and other inputs are not copied,
            // so visible fields must be passed in fields.
            foreach (Match m in Regex.Matches(page, "<input type=\"hidden\"[^>]*>"))
                form[Regex.Match(m.Value, "name=\"([^\"]+)\"").Groups[1].Value] = WebUtility.HtmlDecode(Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value);
            // Passed fields win over hidden fields of the same name.
            foreach (var f in fields) form[f.Key] = f.Value;
            return Http.PostAsync(path, new FormUrlEncodedContent(form)).Result;
        }

        /// <summary>Calls a [WebMethod] page method with JSON arguments; returns the "d" value.</summary>
        public string Method(string path, string method, object args = null)
        {
            // A null args sends an empty JSON object.
            var body = new StringContent(JsonSerializer.Serialize(args ?? new { }), Encoding.UTF8, "application/json");
            var r = Http.PostAsync(path + "/" + method, body).Result;
            string text = r.Content.ReadAsStringAsync().Result;
            Assert.True(r.StatusCode == HttpStatusCode.OK, path + "/" + method + ": " + r.StatusCode + " " + text);
            // The page method's return value arrives wrapped as {"d": ...}; ToString gives a
            // string's raw text and any other JSON as its text.
            return JsonDocument.Parse(text).RootElement.GetProperty("d").ToString();
        }

        /// <summary>Signs in on ~/login.aspx and opens ~/App/Default.aspx, which fills Session["userData"].</summary>
        public Site SignIn(string user = "admin", string password = "admin123")
        {
            string page = GetText("/login.aspx");
            // The x and y coordinates make the server treat the post as a click on the ibtLogin
            // image button; a successful sign-in answers with 302.
            var r = PostBack("/login.aspx", page, new Dictionary<string, string> { ["tbx_UserName"] = user, ["tbx_Password"] = password, ["ibtLogin.x"] = "1", ["ibtLogin.y"] = "1" });
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            GetText("/App/Default.aspx");
            return this;
        }
    }
}
