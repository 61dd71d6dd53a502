/*
 * Covers the report pages under /App/OA/Report: template kinds, posting and editing a report,
 * recipient feedback, the view page with its file lock, the list pages and the attachment handler.
 * Each test seeds its own rows with Site.Sql under Unique names. It then drives the site as admin
 * or as a freshly added user and checks both the HTTP replies and the rows they left behind. Page
 * methods answer in JSON, and Data picks out the data field. GridView pager controls have
 * generated names, which Pager recovers from the page before they are posted back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace RenlaTia.Tests
{
    public class ReportTests
    {
        const string Dir = "/App/OA/Report/";
        /// <summary>
        /// Today's date as yyyy-MM-dd, the form that the getList methods take for date1 and date2.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

        /// <summary>
        /// "rp" followed by the first eight hex digits of a new Guid.
        /// </summary>
        static string Unique() => "rp" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Added users sign in with pass123 and get T plus the user name as their real name, which
        /// the tests later expect in addressertext, rulewritetext and rulereadtext.
        /// </summary>
        static string NewUser() { string u = Unique(); Site.AddUser(u); return u; }

        /// <summary>A report posted now by addresser to recipients, to be answered within a week; returns its id.</summary>
        static string AddReport(string subject, string addresser, string recipients, string censor = "true") =>
            Site.Sql("WITH r AS (INSERT INTO renlatia_report (subject, body, addresser, addressertext, recipients, sendtime, reverttime, censor) VALUES ('"
                + subject + "', 'b', '" + addresser + "', 'T" + addresser + "', '" + recipients + "', now(), now() + interval '7 days', " + censor + ") RETURNING id) SELECT id FROM r");

        static JsonElement Data(string d) => JsonDocument.Parse(d).RootElement.GetProperty("data");

        /// <summary>
        /// Returns the whole generated control name, for example GridView1$ctl13$ddlPageSize, or an
        /// empty string if the page has no such control.
        /// </summary>
        static string Pager(string page, string name) => Regex.Match(page, "GridView1\\$ctl\\d+\\$" + name).Value;

        [Fact]
        public void KindsAreAddedWithTheNextCodeEditedAndDeleted()
        {
            var site = new Site().SignIn();
            string name = Unique(), path = Dir + "Admin/Kind.aspx";
            // Reads the highest four-digit kind code before adding, so the expected new code is
            // that value plus one: 0007 gives 0008, and with no kinds coalesce gives 0000 and so
            // 0001.
            string max = Site.Sql("SELECT coalesce(max(code), '0000') FROM renlatia_reportkind WHERE length(code) = 4");
            string page = site.GetText(path);
            // lbtNew switches the form to insert mode. Its returned page must be the one posted
            // next, so that the view state carries that mode.
            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = "lbtNew" }).Content.ReadAsStringAsync().Result;
            page = site.PostBack(path, page, new Dictionary<string, string> { ["FormView0$NameTextBox"] = name, ["FormView0$CommentTextBox"] = "本周工作", ["FormView0$btnSave"] = "保存" }).Content.ReadAsStringAsync().Result;
            string code = (int.Parse(max) + 1).ToString("0000");
            // A kind added here is top-level, with parentid 0.
            Assert.Equal("0|本周工作", Site.Sql("SELECT parentid || '|' || comment FROM renlatia_reportkind WHERE code = '" + code + "' AND name = '" + name + "'"));
            Assert.Contains("当前有" + Site.Sql("SELECT count(*) FROM renlatia_reportkind") + "个模板", page);

            // Finds the Edit link in the row whose name cell holds the new kind and takes its
            // postback target.
            string edit = Regex.Match(page, "<td>" + name + "</td><td>\\s*<a [^>]*(GridView1\\$ctl\\d+\\$lbtEdit)").Groups[1].Value;
            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = edit }).Content.ReadAsStringAsync().Result;
            Assert.Contains("value=\"" + code + "\"", page);
            page = site.PostBack(path, page, new Dictionary<string, string> { ["FormView0$NameTextBox"] = name + "b", ["FormView0$CommentTextBox"] = "改", ["FormView0$btnSave"] = "保存" }).Content.ReadAsStringAsync().Result;
            Assert.Equal(name + "b|改", Site.Sql("SELECT name || '|' || comment FROM renlatia_reportkind WHERE code = '" + code + "'"));

            // The form is opened for edit again, and the delete link is posted from that page.
            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = edit }).Content.ReadAsStringAsync().Result;
            site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = "FormView0$lbtDelete" });
            Assert.Equal("0", Site.Sql("SELECT count(*) FROM renlatia_reportkind WHERE code = '" + code + "'"));
            // The log message carries the renamed name, with its b suffix.
            Assert.Equal("1", Site.Sql("SELECT count(*) FROM system_log WHERE message = '删除模板“" + name + "b”成功'"));
        }

        [Fact]
        public void PostInsertsWithItsDefaultsEditUpdatesAndTemplateFillsTheBody()
        {
            var site = new Site().SignIn();
            string subject = Unique(), path = "/App/OA/Report/Adm/Post.aspx";
            // Inserts a kind whose code is the unique subject and whose comment is a JSON array;
            // getTemplate returns the comment still as a JSON string.
            string code = Site.Sql("WITH r AS (INSERT INTO renlatia_reportkind (parentid, code, name, comment) VALUES (0, '" + subject + "', '周报', '[\"本周\"]') RETURNING code) SELECT code FROM r");
            Assert.Equal("{\"name\":\"周报\",\"comment\":\"[\\\"本周\\\"]\"}", site.Method(path, "getTemplate", new { code }));

            string page = site.GetText(path);
            // A new form defaults the addresser to the signed-in user, checks censor and sets the
            // reply-by date one month from today.
            Assert.Contains("name=\"FormView1$hdfAddresser\" value=\"admin\"", page);
            Assert.Contains("name=\"FormView1$hdfAddresserText\" value=\"管理员\"", page);
            Assert.Matches("name=\"FormView1\\$cbxCensor\" checked=\"checked\"", page);
            string revert = Regex.Match(page, "value=\"([^\"]*)\" name=\"FormView1\\$tbxRevertTime\"").Groups[1].Value;
            // The box shows the date in en-US form, so it is parsed with that culture.
            Assert.Equal(DateTime.Today.AddMonths(1), DateTime.Parse(revert, System.Globalization.CultureInfo.GetCultureInfo("en-US")));
            // Fields posted here override the hidden ones that PostBack copies from the page.
            var r = site.PostBack(path, page, new Dictionary<string, string> { ["FormView1$tbxSubject"] = subject, ["FormView1$hdfKind"] = code, ["FormView1$hdfAddresser"] = "admin",
                ["FormView1$hdfAddresserText"] = "管理员", ["FormView1$hdfRecipients"] = "admin", ["FormView1$tbxRecipientsText"] = "管理员", ["FormView1$tbxRevertTime"] = revert,
                ["FormView1$cbxCensor"] = "on", ["FormView1$tbxBody"] = "[\"本周\"]", ["FormView1$btnSave"] = "保存" });
            Assert.Contains("当前工作表单创建成功", r.Content.ReadAsStringAsync().Result);
            // The query returns an id only if every default was stored; if it was not, the id is
            // empty and the edit below fails.
            string id = Site.Sql("SELECT id FROM renlatia_report WHERE subject = '" + subject + "' AND kind = '" + code + "' AND addresser = 'admin' AND addressertext = '管理员' AND censor AND sendtime > now() - interval '1 hour' AND reverttime = '" + DateTime.Today.AddMonths(1).ToString("yyyy-MM-dd") + "'");

            page = site.GetText(path + "?mode=edit&id=" + id);
            Assert.Contains("value=\"" + subject + "\" name=\"FormView1$tbxSubject\"", page);
            // The edit leaves out cbxCensor, so the unchecked box stores false, as the query below
            // asserts.
            r = site.PostBack(path + "?mode=edit&id=" + id, page, new Dictionary<string, string> { ["FormView1$tbxSubject"] = subject + "b", ["FormView1$hdfKind"] = code, ["FormView1$hdfRecipients"] = "admin,bob",
                ["FormView1$tbxRecipientsText"] = "管理员,B", ["FormView1$tbxRevertTime"] = revert, ["FormView1$tbxBody"] = "改", ["FormView1$btnSave"] = "保存" });
            Assert.Contains("当前工作表单修改成功", r.Content.ReadAsStringAsync().Result);
            Assert.Equal(subject + "b|改|admin,bob|false", Site.Sql("SELECT subject || '|' || body || '|' || recipients || '|' || censor FROM renlatia_report WHERE id = " + id));
        }

        [Fact]
        public void WorkShowsEachRecipientOnlyHisFeedbackAndKeepsItsRules()
        {
            // bob is the only recipient of a report from admin.
            string bob = NewUser(), subject = Unique(), id = AddReport(subject, "admin", bob);
            var site = new Site().SignIn(bob, "pass123");
            string path = Dir + "Work.aspx";
            // memo0 names the entry being replaced; an empty memo0 adds a new entry.
            Assert.Equal("{\"data\":\"数据保存成功！\",\"error\":\"\"}", site.Method(path, "setData", new { id, memo = "[\"一\"]", memo0 = "" }));
            string memo = Site.Sql("SELECT memo FROM renlatia_report WHERE id = " + id);
            // The server wraps the text in an array with a timestamp, the user and his real name.
            Assert.Matches("^\\[\"\\d{4}-\\d\\d-\\d\\d \\d\\d:\\d\\d:\\d\\d\",\"" + bob + "\",\"T" + bob + "\",\"一\"\\]$", memo);
            // Appends another user's entry directly in the table, outside the page.
            Site.Sql("UPDATE renlatia_report SET memo = memo || ',[\"2020-01-01 00:00:00\",\"carl\",\"C\",\"二\"]' WHERE id = " + id);
            // Passing bob's stored entry as memo0 rewrites it. The new text ends in a backslash,
            // escaped once for JSON and once for C#.
            site.Method(path, "setData", new { id, memo = "[\"改\\\\\"]", memo0 = memo });
            // Rewriting does not count again: revertamount stays 1 and the write rule names bob
            // alone.
            Assert.Equal("1|" + bob + "|T" + bob, Site.Sql("SELECT revertamount || '|' || rulewrite || '|' || rulewritetext FROM renlatia_report WHERE id = " + id));
            // Another user's feedback is not his to rewrite.
            site.Method(path, "setData", new { id, memo = "[\"三\"]", memo0 = "[\"2020-01-01 00:00:00\",\"carl\",\"C\",\"二\"]" });
            Assert.EndsWith(",[\"2020-01-01 00:00:00\",\"carl\",\"C\",\"二\"]", Site.Sql("SELECT memo FROM renlatia_report WHERE id = " + id));

            // getData gives bob only his own entry, while admin, the addresser, gets both entries.
            var data = Data(site.Method(path, "getData", new { id }));
            Assert.Equal(subject + "|b|T" + "admin", data.GetProperty("subject").GetString() + "|" + data.GetProperty("body").GetString() + "|" + data.GetProperty("addresserText").GetString());
            Assert.Equal(1, data.GetProperty("memo").GetArrayLength());
            Assert.Equal("改\\", data.GetProperty("memo")[0][3].GetString());   // a backslash in the new text stays
            Assert.Equal(2, Data(new Site().SignIn().Method(path, "getData", new { id })).GetProperty("memo").GetArrayLength());

            // setView records bob's read: viewamount becomes 1 and ruleread becomes ,bob, with
            // commas on both sides.
            site.Method(path, "setView", new { id });
            Assert.Equal("1|," + bob + ",|T" + bob, Site.Sql("SELECT viewamount || '|' || ruleread || '|' || rulereadtext FROM renlatia_report WHERE id = " + id));
            // An unknown id comes back with empty data and the error text.
            Assert.Equal("{\"data\":\"\",\"error\":\"该信息不存在可能被删除！\"}", site.Method(path, "getData", new { id = "0" }));
        }

        [Fact]
        public void ViewShowsTheFeedbackAndLoadLocksTheSavedFileUntilUnlock()
        {
            var site = new Site().SignIn();
            string subject = Unique(), path = Dir + "View.aspx";
            // An explicit id between 1000000000 and 1099999999, picked at random, so that a
            // renlatia_file row can be given the same id below.
            string id = (1000000000 + new Random().Next(100000000)).ToString();
            Site.Sql("INSERT INTO renlatia_report (id, subject, comment, memo, addresser, addressertext, recipients, sendtime) VALUES (" + id + ", '" + subject + "', '[\"c\"]', '[\"m\"]', 'admin', '管理员', 'admin', now())");
            var data = Data(site.Method(path, "getData", new { id }));
            // On the view page, getData returns the comment and the memo together in body, as a
            // two-element array.
            Assert.Equal("[[\"c\"],[\"m\"]]", data.GetProperty("body").GetRawText());
            site.Method(path, "setData", new { id });
            Assert.Equal("1", Site.Sql("SELECT viewamount FROM renlatia_report WHERE id = " + id));

            // 保存 sends hdfId as the page leaves it (empty), so a cabinet file that shares the report's id stays as it was.
            Site.Sql("INSERT INTO renlatia_file (id, subject, addresser) VALUES (" + id + ", '" + subject + "', 'admin')");
            string page = site.GetText(path + "?id=" + id), hdfId = Regex.Match(page, "name=\"hdfId\" id=\"hdfId\" value=\"([^\"]*)\"").Groups[1].Value;
            // This check fails if the page script assigns the id to hdfId.
            Assert.DoesNotMatch("\"hdfId\"\\)\\.value = id\\b", page);
            // With an empty id, save inserts a new file and returns its id.
            string fileId = site.Method(path, "save", new { id = hdfId, subject, kind = "0001", body = "<p>x</p>" });
            // The new file gets team xls, censor false and bodysize 8, the length of <p>x</p>.
            Assert.Equal("xls|0001|<p>x</p>|8|admin|false", Site.Sql("SELECT team || '|' || kind || '|' || body || '|' || bodysize || '|' || addresser || '|' || censor FROM renlatia_file WHERE id = " + fileId));
            Assert.Equal(subject + "||admin", Site.Sql("SELECT subject || '|' || coalesce(body, '') || '|' || addresser FROM renlatia_file WHERE id = " + id));
            // load returns the file and locks it, which sets censor to true.
            Assert.Equal(subject, JsonDocument.Parse(site.Method(path, "load", new { id })).RootElement.GetProperty("subject").GetString());
            Assert.Equal("true", Site.Sql("SELECT censor::text FROM renlatia_file WHERE id = " + id));
            // Saving an existing id returns -1 rather than a new id. After unlock, the row holds
            // the new subject and body, and censor is false again.
            Assert.Equal("-1", site.Method(path, "save", new { id, subject = subject + "b", kind = "0001", body = "y" }));
            Assert.Equal("-1", site.Method(path, "unlock", new { id }));
            Assert.Equal(subject + "b|y|false", Site.Sql("SELECT subject || '|' || body || '|' || censor FROM renlatia_file WHERE id = " + id));
        }

        [Fact]
        public void MyListFiltersPagesDeletesAndListsOnlyPostedReports()
        {
            string me = NewUser(), tag = Unique();
            // Twelve reports by me, with subjects tag-1 to tag-12; only tag-1 has censor false (g
            // > 1).
            Site.Sql("INSERT INTO renlatia_report (subject, addresser, sendtime, censor) SELECT '" + tag + "-' || g, '" + me + "', now(), g > 1 FROM generate_series(1, 12) g");
            var site = new Site().SignIn(me, "pass123");
            string path = Dir + "List.aspx", page = site.GetText(path);
            // The page count includes all twelve, posted or not.
            Assert.Contains("当前有12个已建表单", page);
            // A page size of 10 over twelve rows gives two pages; index 1 is the second page,
            // which holds the remaining two rows, tag-2 then tag-1.
            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = Pager(page, "ddlPageSize"), [Pager(page, "ddlPageSize")] = "10" }).Content.ReadAsStringAsync().Result;
            Assert.Contains("第1页/共2页", page);
            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = Pager(page, "ddlPageIndex"), [Pager(page, "ddlPageIndex")] = "1" }).Content.ReadAsStringAsync().Result;
            Assert.Equal(new[] { tag + "-2", tag + "-1" }, Regex.Matches(page, tag + "-\\d+").Select(m => m.Value));
            // ctl02 is the first data row, here tag-2.
            page = site.PostBack(path, page, new Dictionary<string, string> { ["GridView1$ctl02$cbxCheck"] = "on", ["__EVENTTARGET"] = Pager(page, "lbtDeleteAll") }).Content.ReadAsStringAsync().Result;
            Assert.Equal("0", Site.Sql("SELECT count(*) FROM renlatia_report WHERE subject = '" + tag + "-2'"));
            Assert.Equal("1", Site.Sql("SELECT count(*) FROM system_log WHERE message = '删除信息“" + tag + "-2”成功'"));
            // The keyword tag-1 also matches tag-10, tag-11 and tag-12, so four of the rows remain
            // after tag-2 is deleted.
            page = site.PostBack(path, page, new Dictionary<string, string> { ["tbx_Keyword"] = tag + "-1", ["btnSearch"] = "搜索" }).Content.ReadAsStringAsync().Result;
            Assert.Contains("当前有4个已建表单", page);

            // getList leaves out tag-1, whose censor is false, which leaves three.
            var list = Data(site.Method(path, "getList", new { date1 = Today, date2 = Today, search = tag + "-1" }));
            Assert.Equal(3, list.GetArrayLength());
            // A window that starts tomorrow excludes the reports sent today.
            Assert.Empty(Data(site.Method(path, "getList", new { date1 = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), date2 = "2099-01-01", search = tag })).EnumerateArray());
        }

        [Fact]
        public void ReportLeavesReceiveForWorkedOnceTheRecipientWrites()
        {
            // bob is listed second in the recipients, so finding him must not depend on his
            // position.
            string bob = NewUser(), subject = Unique(), id = AddReport(subject, "admin", "x," + bob);
            var site = new Site().SignIn(bob, "pass123");
            var args = new { date1 = Today, date2 = Today, search = subject };
            Assert.Contains("当前有1个待办表单", site.GetText(Dir + "Receive.aspx"));
            Assert.Equal(id, Data(site.Method(Dir + "Receive.aspx", "getList", args))[0].GetProperty("id").GetString());
            // With an empty timestamp, Report.aspx returns the latest report; passing back its
            // timestamp returns nothing newer.
            var latest = Data(site.Method(Dir + "Report.aspx", "getList", new { timestamp = "" }))[0];
            Assert.Equal(subject + "|Tadmin", latest.GetProperty("Subject").GetString() + "|" + latest.GetProperty("AddresserText").GetString());
            Assert.Empty(Data(site.Method(Dir + "Report.aspx", "getList", new { timestamp = latest.GetProperty("timestamp").GetString() })).EnumerateArray());
            Assert.Empty(Data(site.Method(Dir + "Worked.aspx", "getList", args)).EnumerateArray());

            // Once bob writes feedback, the report leaves Receive and Report and appears in
            // Worked.
            site.Method(Dir + "Work.aspx", "setData", new { id, memo = "[\"好\"]", memo0 = "" });
            Assert.Empty(Data(site.Method(Dir + "Receive.aspx", "getList", args)).EnumerateArray());
            Assert.Empty(Data(site.Method(Dir + "Report.aspx", "getList", new { timestamp = "" })).EnumerateArray());
            Assert.Equal(id, Data(site.Method(Dir + "Worked.aspx", "getList", args))[0].GetProperty("id").GetString());
            string page = site.GetText(Dir + "Worked.aspx");
            Assert.Contains("当前有1个已办表单", page);
            // Deleting from Worked removes the report row itself.
            site.PostBack(Dir + "Worked.aspx", page, new Dictionary<string, string> { ["GridView1$ctl02$cbxCheck"] = "on", ["__EVENTTARGET"] = Pager(page, "lbtDeleteAll") });
            Assert.Equal("0", Site.Sql("SELECT count(*) FROM renlatia_report WHERE id = " + id));
        }

        [Fact]
        public void ReceiveListsReportsForAUserWithAnApostropheInHisName()
        {
            // The apostrophe is doubled only inside SQL text, so both stores hold o'neil and
            // sign-in uses the plain name.
            string name = "o'neil" + Unique(), subject = Unique(), id = AddReport(subject, "admin", name.Replace("'", "''"));
            Site.AddUser(name.Replace("'", "''"));
            var site = new Site().SignIn(name, "pass123");
            Assert.Contains("当前有1个待办表单", site.GetText(Dir + "Receive.aspx"));
            Assert.Equal(id, Data(site.Method(Dir + "Receive.aspx", "getList", new { date1 = Today, date2 = Today, search = subject }))[0].GetProperty("id").GetString());
            Assert.Equal(subject, Data(site.Method(Dir + "Report.aspx", "getList", new { timestamp = "" }))[0].GetProperty("Subject").GetString());
        }

        [Fact]
        public void FileServesAttachmentsToAddresserAndRecipientsOnly()
        {
            string bob = NewUser(), carl = NewUser(), id = AddReport(Unique(), "admin", bob);
            // Sets attachment 0 as a text file with a non-ASCII name and attachment 3 as an image,
            // with bytea hex literals.
            Site.Sql("UPDATE renlatia_report SET file0 = '\\x6869', file0name = '说明.txt', file0type = 'text/plain', file3 = '\\x89504e47', file3name = 'a.png', file3type = 'image/png' WHERE id = " + id);
            var site = new Site().SignIn(bob, "pass123");
            var r = site.Get("/app/oa/report/file.ashx?id=" + id + "&fid=0");
            // A non-image attachment is sent as octet-stream, with its file name URL-encoded as
            // UTF-8.
            Assert.Equal("APPLICATION/OCTET-STREAM|%E8%AF%B4%E6%98%8E.txt|hi", r.Content.Headers.ContentType.MediaType + "|" + r.Content.Headers.ContentDisposition.FileName + "|" + r.Content.ReadAsStringAsync().Result);
            // An image is served with its own type unless down=1 asks for a download.
            Assert.Equal("image/png", new Site().SignIn().Get("/app/oa/report/file.ashx?id=" + id + "&fid=3").Content.Headers.ContentType.MediaType);
            Assert.Equal("APPLICATION/OCTET-STREAM", site.Get("/app/oa/report/file.ashx?id=" + id + "&fid=3&down=1").Content.Headers.ContentType.MediaType);
            var other = new Site().SignIn(carl, "pass123");
            // carl is neither the addresser nor a recipient, so he gets an empty body.
            Assert.Empty(other.Get("/app/oa/report/file.ashx?id=" + id + "&fid=0").Content.ReadAsByteArrayAsync().Result);
            // Nor do the pages' methods show the report to him.
            Assert.Equal("{\"data\":\"\",\"error\":\"该信息不存在可能被删除！\"}", other.Method(Dir + "Work.aspx", "getData", new { id }));
            Assert.Equal("{\"error\":\"该信息不存在可能被删除！\"}", other.Method(Dir + "View.aspx", "load", new { id }));
        }
    }
}
