/*
 * Checks the entry points around the application shell: the root redirect read from
 * system_applications, the shell's page methods for user data, menus, notifications and sign-out,
 * that every menu page opens, and the background timer that hands out position tasks. Tests that
 * change shared rows put them back in finally blocks, since every test uses one database and the
 * tests run one after another. Codes takes the Code of each item in a page method's data array, so
 * menu answers compare as ordered code lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using Xunit;

namespace RenlaTia.Tests
{
    /// <summary>~/default.aspx, the shell ~/App/Default.aspx with its page methods, and the position tasks timer.</summary>
    public class ShellTests
    {
        static string[] Codes(string json) =>
            JsonDocument.Parse(json).RootElement.GetProperty("data").EnumerateArray().Select(a => a.GetProperty("Code").GetString()).ToArray();

        [Fact]
        public void StartPageComesFromSysApplication()
        {
            var site = new Site();
            try
            {
                // The root page redirects to the args of the SysApplication row with the ~
                // dropped; with NULL args it goes to /login.aspx.
                Site.Sql("UPDATE system_applications SET args = '~/App/OA/News/News.aspx' WHERE code = 'SysApplication'");
                Assert.Equal("/App/OA/News/News.aspx", site.Get("/default.aspx").Headers.Location.OriginalString);
                Site.Sql("UPDATE system_applications SET args = NULL WHERE code = 'SysApplication'");
                Assert.Equal("/login.aspx", site.Get("/default.aspx").Headers.Location.OriginalString);
            }
            finally { Site.Sql("UPDATE system_applications SET args = '~/app/default.aspx' WHERE code = 'SysApplication'"); }
        }

        [Fact]
        public void ShellKeepsTheUserDataAndAppData()
        {
            var site = new Site().SignIn();
            string data = site.Method("/App/Default.aspx", "appData");
            // The JSON is matched as one substring, so the order of its keys counts.
            Assert.Contains("\"user\":\"admin\",\"name\":\"管理员\",\"kind\":\"0001\",\"dept\":\"总部\",\"size\":\"10\",\"mass\":\"1\"", data);
            Assert.Matches("\"title\":\"[^\"]+\\[未注册试用版\\]\"", data);
        }

        [Fact]
        public void MenusFollowInterestMobileAndRoles()
        {
            var admin = new Site().SignIn();
            // With interest NULL, an empty code lists the menu entries under the roots but not the
            // root Oa itself.
            Site.Sql("UPDATE system_userdetail SET interest = NULL WHERE username = 'admin'");
            var all = Codes(admin.Method("/App/Default.aspx", "getMenus", new { code = "", pwa = false }));
            Assert.Contains("OaMail", all);
            Assert.Contains("SysBackup", all);
            Assert.DoesNotContain("Oa", all);
            // With pwa true, the root Oa gives only OaAffair and OaMail.
            Assert.Equal(new[] { "OaAffair", "OaMail" }, Codes(admin.Method("/App/Default.aspx", "getMenus", new { code = "Oa", pwa = true })));
            try
            {
                // A comma-separated interest list with a trailing comma narrows the menus to
                // exactly those codes.
                Site.Sql("UPDATE system_userdetail SET interest = 'OaMail,SysBackup,' WHERE username = 'admin'");
                Assert.Equal(new[] { "OaMail", "SysBackup" }, Codes(admin.Method("/App/Default.aspx", "getMenus", new { code = "", pwa = false })));
            }
            finally { Site.Sql("UPDATE system_userdetail SET interest = NULL WHERE username = 'admin'"); }

            // The literal text "undefined" gives the same roots as an empty code.
            Assert.Equal(new[] { "Oa", "Sys" }, Codes(admin.Method("/App/Default.aspx", "getMenu", new { code = "undefined", pwa = false })));
            Assert.Equal(new[] { "Oa" }, Codes(admin.Method("/App/Default.aspx", "getMenu", new { code = "", pwa = true })));
            Assert.Equal(new[] { "OaAffair", "OaMail" }, Codes(admin.Method("/App/Default.aspx", "getIndex")));

            Site.AddUser("menutest");
            var user = new Site().SignIn("menutest", "pass123");
            // A user only in role Oa sees only the root Oa and no SysBackup entry.
            Assert.Equal(new[] { "Oa" }, Codes(user.Method("/App/Default.aspx", "getMenu", new { code = "", pwa = false })));
            Assert.DoesNotContain("SysBackup", Codes(user.Method("/App/Default.aspx", "getMenus", new { code = "", pwa = false })));
        }

        [Fact]
        public void EveryMenuPageOpensFromTheRoots()
        {
            var admin = new Site().SignIn();
            var pages = new Dictionary<string, string>();
            // Maps Code to Url for every menu under every root; a code seen twice keeps its last
            // Url.
            foreach (string root in Codes(admin.Method("/App/Default.aspx", "getMenu", new { code = "", pwa = false })))
                foreach (var a in JsonDocument.Parse(admin.Method("/App/Default.aspx", "getMenus", new { code = root, pwa = false })).RootElement.GetProperty("data").EnumerateArray())
                    pages[a.GetProperty("Code").GetString()] = a.GetProperty("Url").GetString();
            foreach (string page in new[] { "OA/Affair/Post.aspx", "OA/Affair/List.aspx", "OA/Affair/worked.aspx", "OA/Affair/find.aspx", "OA/Affair/Adm/Flow.aspx",
                "OA/Affair/Admin/Kind.aspx", "OA/Mail/Post.aspx", "OA/Mail/Draft.aspx", "OA/Mail/Setting.aspx", "OA/Mail/Admin/Admin.aspx", "OA/Mail/Admin/Used.aspx",
                "OA/Report/Adm/Post.aspx", "OA/Report/Worked.aspx", "OA/Report/Report.aspx", "OA/Report/Admin/Kind.aspx", "OA/Lore/Adm/Kind.aspx", "OA/Lore/Adm/List.aspx",
                "OA/Lore/Admin/Kind.aspx", "OA/Archive/Template.aspx" })
                Assert.Contains(page, pages.Values);
            Assert.Equal("OA/Mail/Save.aspx", pages["OaMailSave"]);
            Assert.Equal("OA/Mail/Receive.aspx", pages["OaMailReceive"]);
            Assert.Equal("OA/Report/List.aspx", pages["OaReportList"]);
            foreach (string url in pages.Values)
            {
                var r = admin.Get("/app/" + url);
                // && binds tighter than ||, so OK passes on its own, and a redirect passes only
                // when it does not lead to login.
                Assert.True(r.StatusCode == HttpStatusCode.OK || r.StatusCode == HttpStatusCode.Found && !r.Headers.Location.OriginalString.Contains("login"), url + ": " + r.StatusCode);
            }
        }

        [Fact]
        public void NotifyCountsTasksDueAndExitSignsOut()
        {
            Site.AddUser("notifytest");
            // Clears tasks and mail left by earlier runs so that both counts start at zero.
            Site.Sql("DELETE FROM system_usertask WHERE station = 'notifytest'; DELETE FROM renlatia_mail WHERE recipients = ',notifytest,'");
            var site = new Site().SignIn("notifytest", "pass123");
            // The reply is not strict JSON, so it is compared as text.
            Assert.Equal("{messenger:0,remind:0}", site.Method("/App/Default.aspx", "getNotify"));
            // A task whose window contains now counts as one reminder.
            Site.Sql("INSERT INTO system_usertask (station, name, begindate, enddate, orderid, cycle, finishdate) VALUES ('notifytest', 'due', now(), now() + interval '1 hour', '', '1', now())");
            Assert.Equal("{messenger:0,remind:1}", site.Method("/App/Default.aspx", "getNotify"));
            // Of the three mails, only the unread posted one counts: read has the user in
            // ruleread, and draft has censor false.
            Site.Sql("INSERT INTO renlatia_mail (censor, subject, recipients) VALUES (true, 'unread', ',notifytest,'), (true, 'read', ',notifytest,'), (false, 'draft', ',notifytest,')");
            Site.Sql("UPDATE renlatia_mail SET ruleread = ',notifytest,' WHERE subject = 'read' AND recipients = ',notifytest,'");
            Assert.Equal("{messenger:1,remind:1}", site.Method("/App/Default.aspx", "getNotify"));

            // Exit returns the login path, and the shell then answers with a redirect.
            Assert.Equal("/login.aspx", site.Method("/App/Default.aspx", "Exit"));
            Assert.Equal(HttpStatusCode.Found, site.Get("/App/Default.aspx").StatusCode);
        }

        [Fact]
        public void DuePositionTasksAreHandedOutByTheTimer()
        {
            // Constructing a Site triggers the static constructor, so the site is started before
            // the row is written.
            new Site();
            string name = "task-" + Guid.NewGuid().ToString("N");
            // The task began an hour ago, so it is already due when the timer next runs.
            Site.Sql("INSERT INTO system_usertask (station, stationtext, name, cycle, begindate, enddate, orderid) VALUES ('0001', 'S', '" + name + "', '1', now() - interval '1 hour', now() + interval '9 day', 'o')");
            // Polls once a second, up to 40 times, until the timer has created the task.
            for (int i = 0; i < 40 && Site.Sql("SELECT count(*) FROM renlatia_task WHERE name = '" + name + "'") == "0"; i++) Thread.Sleep(1000);
            Assert.Equal("1", Site.Sql("SELECT count(*) FROM renlatia_task WHERE name = '" + name + "'"));
            // psql -At prints a boolean as t.
            Assert.Equal("t", Site.Sql("SELECT finishdate IS NOT NULL FROM system_usertask WHERE name = '" + name + "'"));
            Assert.NotEqual("0", Site.Sql("SELECT count(*) FROM system_log WHERE ip = 'Global.asax' AND message LIKE '%职位任务自动分发成功%'"));
        }
    }
}
