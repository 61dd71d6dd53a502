using System;
using System.Collections.Generic;
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace RenlaTia.Tests
{
    public class ReportTests
    {
        const string Dir = "/App/OA/Report/";
        static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

        static string Unique() => "rp" + Guid.NewGuid().ToString("N").Substring(0, 8);

        static string NewUser() { string u = Unique(); Site.AddUser(u); return u; }

        /// <summary>A report posted now by addresser to recipients, to be answered within a week; returns its id.</summary>
        static string AddReport(string subject, string addresser, string recipients, string censor = "true") =>
            Site.Sql("WITH r AS (INSERT INTO renlatia_report (subject, body, addresser, addressertext, recipients, sendtime, reverttime, censor) VALUES ('"
                + subject + "', 'b', '" + addresser + "', 'T" + addresser + "', '" + recipients + "', now(), now() + interval '7 days', " + censor + ") RETURNING id) SELECT id FROM r");

        static JsonElement Data(string d) => JsonDocument.Parse(d).RootElement.GetProperty("data");

        static string Pager(string page, string name) => Regex.Match(page, "GridView1\\$ctl\\d+\\$" + name).Value;

        [Fact]
        public void KindsAreAddedWithTheNextCodeEditedAndDeleted()
        {
            var site = new Site().SignIn();
            string name = Unique(), path = Dir + "Admin/Kind.aspx";
            string max = Site.Sql("SELECT coalesce(max(code), '0000') FROM renlatia_reportkind WHERE length(code) = 4");
            string page = site.GetText(path);
            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = "lbtNew" }).Content.ReadAsStringAsync().Result;
            page = site.PostBack(path, page, new Dictionary<string, string> { ["FormView0$NameTextBox"] = name, ["FormView0$CommentTextBox"] = "本周工作", ["FormView0$btnSave"] = "保存" }).Content.ReadAsStringAsync().Result;
            string code = (int.Parse(max) + 1).ToString("0000");
            Assert.Equal("0|本周工作", Site.Sql("SELECT parentid || '|' || comment FROM renlatia_reportkind WHERE code = '" + code + "' AND name = '" + name + "'"));
            Assert.Contains("当前有" + Site.Sql("SELECT count(*) FROM renlatia_reportkind") + "个模板", page);

            string edit = Regex.Match(page, "<td>" + name + "</td><td>\\s*<a [^>]*(GridView1\\$ctl\\d+\\$lbtEdit)").Groups[1].Value;
            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = edit }).Content.ReadAsStringAsync().Result;
            Assert.Contains("value=\"" + code + "\"", page);
            page = site.PostBack(path, page, new Dictionary<string, string> { ["FormView0$NameTextBox"] = name + "b", ["FormView0$CommentTextBox"] = "改", ["FormView0$btnSave"] = "保存" }).Content.ReadAsStringAsync().Result;
            Assert.Equal(name + "b|改", Site.Sql("SELECT name || '|' || comment FROM renlatia_reportkind WHERE code = '" + code + "'"));

            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = edit }).Content.ReadAsStringAsync().Result;
            site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = "FormView0$lbtDelete" });
            Assert.Equal("0", Site.Sql("SELECT count(*) FROM renlatia_reportkind WHERE code = '" + code + "'"));
            Assert.Equal("1", Site.Sql("SELECT count(*) FROM system_log WHERE message = '删除模板“" + name + "b”成功'"));
        }
    }
}
