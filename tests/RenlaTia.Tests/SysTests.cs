/*
 * Drives the system administration pages over HTTP as a signed-in user and checks both the
 * rendered replies and the database through Site.Sql. Post sends a postback and replaces the
 * caller's page with the reply, so each later form field or option is scraped from the latest
 * response. Option and Options read select lists out of that markup with regular expressions.
 * Within each test the steps depend on order: a backup precedes its restore and delete, and an
 * upgrade package is inserted, edited, run and only then deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace RenlaTia.Tests
{
    /// <summary>~/App/Sys: backup and restore, upgrade packages and licence registration.</summary>
    public class SysTests
    {
        /// <summary>
        /// The reply body overwrites page before the status check, so a non-OK status fails with
        /// the body as its message, and the next Option call reads the new page rather than the one
        /// that was posted.
        /// </summary>
        static string Post(Site site, string path, ref string page, Dictionary<string, string> fields)
        {
            var r = site.PostBack(path, page, fields);
            page = r.Content.ReadAsStringAsync().Result;
            Assert.True(r.StatusCode == HttpStatusCode.OK, page);
            return page;
        }

        /// <summary>
        /// Finds the select by name, then the first later option whose visible text starts with
        /// textStart, and returns that option's value HTML-decoded; Option(page, "FormView1$DB",
        /// "RenlaTia") gives "ConnRenlaTia". A failed match yields an empty string.
        /// </summary>
        static string Option(string page, string select, string textStart) =>
            WebUtility.HtmlDecode(Regex.Match(page, "name=\"" + Regex.Escape(select) + "\"[\\s\\S]*?<option[^>]*value=\"([^\"]*)\"[^>]*>" + Regex.Escape(textStart)).Groups[1].Value);

        /// <summary>The texts of a list's options, comma-separated.</summary>
        static string Options(string page, string select) =>
            string.Join(",", Regex.Matches(Regex.Match(page, "name=\"" + Regex.Escape(select) + "\"[\\s\\S]*?</select>").Value, ">([^<]*)</option>").Select(m => m.Groups[1].Value));

        [Fact]
        public void BackupRestoreDownloadAndDeleteADatabase()
        {
            var site = new Site().SignIn();
            string page = site.GetText("/App/Sys/Backup.aspx");
            // The database size is rendered as whole digits followed by M.
            Assert.Matches("id=\"FormView1_lblSize\">\\d+M<", page);
            Assert.Equal("RenlaTia,Web", Options(page, "FormView1$DB"));   // the SQL Server connection strings only
            string db = Option(page, "FormView1$DB", "RenlaTia");
            Assert.Equal("ConnRenlaTia", db);   // the connection's name, not its string, goes to the browser
            Post(site, "/App/Sys/Backup.aspx", ref page, new() { ["FormView1$DB"] = db, ["FormView1$OP"] = Option(page, "FormView1$OP", "完整备份"), ["FormView1$INIT"] = "INIT", ["FormView1$COMPRESSION"] = "COMPRESSION", ["FormView1$OBJ"] = Option(page, "FormView1$OBJ", "新建文件"), ["FormView1$Run"] = "备份" });
            Assert.Contains("源数据库 RenlaTia 完整备份成功！", page);
            // Backups left by earlier runs also match the pattern, so files are sorted by write
            // time and the newest, the one just made, is taken.
            string file = new DirectoryInfo(Path.Combine(Site.Root, "site/App_Data_Backup")).GetFiles("RenlaTia*Full.bak").OrderBy(f => f.LastWriteTime).Last().Name;
            Assert.Contains("<option value=\"" + file + "\">", page);
            // The download must return more than 100 bytes to count as a real backup file.
            Assert.True(site.Get("/App/Sys/BackupDown.ashx?obj=" + file).Content.ReadAsByteArrayAsync().Result.Length > 100);

            Post(site, "/App/Sys/Backup.aspx", ref page, new() { ["FormView1$DB"] = db, ["FormView1$ZIP"] = "压缩数据库" });
            Assert.Contains("源数据库 RenlaTia 压缩成功！", page);

            // A row written after the backup is gone once the backup is restored.
            Site.Sql("INSERT INTO system_log (kind, grade, message) VALUES ('test', 0, 'after-backup')");
            // Selecting the second menu item switches the page to the restore view, whose
            // FormView2 fields the next post fills in.
            Post(site, "/App/Sys/Backup.aspx", ref page, new() { ["__EVENTTARGET"] = "Menu1", ["__EVENTARGUMENT"] = "1" });
            Post(site, "/App/Sys/Backup.aspx", ref page, new() { ["FormView2$DB2"] = db, ["FormView2$OP2"] = Option(page, "FormView2$OP2", "还原"), ["FormView2$RECOVERY"] = "RECOVERY", ["FormView2$OBJ2"] = file, ["FormView2$Run2"] = "还原" });
            Assert.Contains("目标数据库 RenlaTia 还原成功！", page);
            // The log row was written after the backup, so a count of 0 shows the restore really
            // replaced the data.
            Assert.Equal("0", Site.Sql("SELECT count(*) FROM system_log WHERE message = 'after-backup'"));

            Post(site, "/App/Sys/Backup.aspx", ref page, new() { ["FormView2$OBJ2"] = file, ["FormView2$DEL"] = "删除" });
            Assert.Contains("数据库文件 " + file + " 删除成功！", page);
            // Deletion is checked on disk as well as in the reply message.
            Assert.False(File.Exists(Path.Combine(Site.Root, "site/App_Data_Backup", file)));
        }

        [Fact]
        public void UpgradePackagesAreAddedEditedRunAndDeleted()
        {
            var site = new Site().SignIn();
            // A random 8-hex suffix keeps the version and table unique per run, for example
            // "v1a2b3c4" and "up_v1a2b3c4", so reruns don't collide with earlier packages or
            // tables.
            string version = "v" + Guid.NewGuid().ToString("N").Substring(0, 8), table = "up_" + version;
            string page = site.GetText("/App/Sys/Upgrade.aspx");
            Post(site, "/App/Sys/Upgrade.aspx", ref page, new() { ["__EVENTTARGET"] = "Menu1", ["__EVENTARGUMENT"] = "1" });
            // Both lists compare option texts here, and the next line shows the value equals the
            // text.
            Assert.Equal("ConnRenlaTia,ConnWeb", Options(page, "ddlConnStr"));
            Assert.Equal("ConnRenlaTia", Option(page, "ddlConnStr", "ConnRenlaTia"));
            // NewButton puts the form view into insert mode; only then does InsertButton accept
            // the text boxes.
            Post(site, "/App/Sys/Upgrade.aspx", ref page, new() { ["__EVENTTARGET"] = "FormView1$NewButton" });
            Post(site, "/App/Sys/Upgrade.aspx", ref page, new() { ["__EVENTTARGET"] = "FormView1$InsertButton", ["FormView1$VersionTextBox"] = version, ["FormView1$ReleaseDateTextBox"] = "2026-12-01", ["FormView1$UpdateDataBaseTextBox"] = "CREATE TABLE " + table + " (Id int)" });
            Assert.Contains("alert('成功：当前升级包增加成功！')", page);
            Assert.Contains("<option selected=\"selected\" value=\"" + version + "\">", page);

            Post(site, "/App/Sys/Upgrade.aspx", ref page, new() { ["__EVENTTARGET"] = "FormView1$EditButton" });
            Post(site, "/App/Sys/Upgrade.aspx", ref page, new() { ["__EVENTTARGET"] = "FormView1$UpdateButton", ["FormView1$VersionTextBox"] = version, ["FormView1$ReleaseDateTextBox"] = "2026-12-02", ["FormView1$UpdateDataBaseTextBox"] = "CREATE TABLE " + table + " (Id int)|INSERT INTO " + table + " VALUES (7)" });
            Assert.Contains("alert('成功：当前升级包更新成功！')", page);

            Post(site, "/App/Sys/Upgrade.aspx", ref page, new() { ["ddlConnStr"] = Option(page, "ddlConnStr", "ConnRenlaTia"), ["FormView1$btnRun"] = "执行" });
            Assert.Equal("7", Site.Sql("SELECT id FROM " + table));

            Post(site, "/App/Sys/Upgrade.aspx", ref page, new() { ["__EVENTTARGET"] = "FormView1$DeleteButton" });
            Assert.Contains("alert('成功：当前升级包删除成功！')", page);
            Assert.Equal("0", Site.Sql("SELECT count(*) FROM system_upgrade WHERE version = '" + version + "'"));
            // Running the package created a real table, which is dropped here once the package
            // itself is gone.
            Site.Sql("DROP TABLE " + table);
        }

        [Fact]
        public void RegistrationIsRefusedAndTheLicenceGridFlipsAndDeletes()
        {
            var site = new Site().SignIn();
            // Inserting only when absent lets the test run again after a failed run left the row
            // behind.
            Site.Sql("INSERT INTO system_licenses (productcode, productname) SELECT 'TestProduct', 'Test Product' WHERE NOT EXISTS (SELECT 1 FROM system_licenses WHERE productcode = 'TestProduct')");
            string page = site.GetText("/App/Sys/Upgrade.aspx");
            Post(site, "/App/Sys/Upgrade.aspx", ref page, new() { ["ddlProductCode"] = "RenlaTia", ["ddlLicenses"] = "50", ["tbxRegName"] = "Someone", ["tbxRegCode"] = "ANY-CODE-1234", ["tbxExpiredDate"] = "2030-01-01", ["btnRegSoft"] = "注册" });
            Assert.Contains("alert('失败：软件注册失败！')", page);
            // A refused registration leaves both name and code empty, so the concatenation is just
            // "|".
            Assert.Equal("|", Site.Sql("SELECT coalesce(regname, '') || '|' || coalesce(regcode, '') FROM system_licenses WHERE productcode = 'RenlaTia'"));
            Assert.Contains("[未注册试用版]", site.Method("/App/Default.aspx", "appData"));

            // Counting the checkboxes rendered before the Test Product cell gives its zero-based
            // grid row. Row controls are numbered from ctl02, so row 3 becomes
            // GridView1$ctl05$cbxUpgrade. The same index feeds Delete$ below.
            int row = Regex.Matches(page.Substring(0, page.IndexOf("<td>Test Product</td>")), "name=\"GridView1\\$ctl\\d+\\$cbxUpgrade").Count;
            string checkbox = "GridView1$ctl" + (row + 2).ToString("00") + "$cbxUpgrade";
            // Naming the checkbox as the event target, with its value "on", imitates its automatic
            // postback, which stores the upgrade flag as true ("t").
            Post(site, "/App/Sys/Upgrade.aspx", ref page, new() { ["__EVENTTARGET"] = checkbox, [checkbox] = "on" });
            Assert.Equal("t", Site.Sql("SELECT upgrade FROM system_licenses WHERE productcode = 'TestProduct'"));

            Post(site, "/App/Sys/Upgrade.aspx", ref page, new() { ["__EVENTTARGET"] = "GridView1", ["__EVENTARGUMENT"] = "Delete$" + row });
            Assert.Equal("0", Site.Sql("SELECT count(*) FROM system_licenses WHERE productcode = 'TestProduct'"));
            // Removing the extra licence leaves the home page still showing the unregistered trial
            // label.
            Assert.Contains("[未注册试用版]", site.Method("/App/Default.aspx", "appData"));
        }
    }
}
