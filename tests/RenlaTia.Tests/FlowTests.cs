/*
 * Drives the flow administration pages over HTTP the way a signed-in browser would, then checks
 * the returned HTML and the renlatia_affairkind rows. NewFlow seeds each test through SQL with a
 * fresh four-digit flow and two child nodes. Open posts the flow choice back through ddlKind.
 * Every later postback goes through Post, which sets ddlKind again so the server keeps the same
 * flow selected. Edit finds a node's edit link in the current page, PostFile sends a multipart
 * postback that carries a seal file, and each step feeds the page it gets back into the next step.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using Xunit;

namespace RenlaTia.Tests
{
    /// <summary>Flow administration: ~/App/OA/Affair/Adm/Flow.aspx and the generated ~/App/OA/Affair/Admin/Kind.aspx.</summary>
    public class FlowTests
    {
        /// <summary>
        /// Tests that take a path run once for each page, so both pages are held to the same
        /// behaviour.
        /// </summary>
        const string Flow = "/App/OA/Affair/Adm/Flow.aspx", Kind = "/App/OA/Affair/Admin/Kind.aspx";

        /// <summary>A flow managed by <paramref name="manager"/> with node A (jumps to B) and node B; returns its code.</summary>
        static string NewFlow(string name, string manager = "admin")
        {
            // The new flow code is the largest four-character code plus one, padded to four
            // digits: if 0041 is the current maximum, the flow gets 0042. RETURNING hands that
            // code back as the query's single value.
            string code = Site.Sql("WITH i AS (INSERT INTO renlatia_affairkind (parentid, code, name, orderno, rulemanage) SELECT 0, lpad((max(code::text::int) + 1)::text, 4, '0'), '" + name + "', 99, '" + manager + "' FROM renlatia_affairkind WHERE length(code) = 4 RETURNING code) SELECT code FROM i");
            // Node A's code is the flow code plus 0001, and its target is the flow code plus 0002,
            // which is node B's code, so A jumps to B. The parentid comes from the flow row
            // selected by code.
            Site.Sql("INSERT INTO renlatia_affairkind (parentid, code, name, orderno, target, rulewrite, rulewritetext) SELECT id, code || '0001', name || 'A', 1, code || '0002', 'admin', '管理员' FROM renlatia_affairkind WHERE code = '" + code + "'");
            Site.Sql("INSERT INTO renlatia_affairkind (parentid, code, name, orderno) SELECT id, code || '0002', name || 'B', 2 FROM renlatia_affairkind WHERE code = '" + code + "'");
            return code;
        }

        static string Text(HttpResponseMessage r)
        {
            // The body is read before the status check so that a failing assertion message carries
            // the page the server returned.
            string text = r.Content.ReadAsStringAsync().Result;
            Assert.True(r.StatusCode == HttpStatusCode.OK, r.StatusCode + " " + text);
            return text;
        }

        /// <summary>Posts the page back with the flow selected in ddlKind, as a browser does.</summary>
        static string Post(Site site, string path, string page, string code, Dictionary<string, string> fields)
        {
            // This overwrites ddlKind in the caller's dictionary, so a dictionary reused across
            // calls keeps the last code.
            fields["ddlKind"] = code;
            return Text(site.PostBack(path, page, fields));
        }

        /// <summary>
        /// Loads the page, then posts it back as if ddlKind had changed, which makes the server
        /// show the given flow.
        /// </summary>
        static string Open(Site site, string path, string code) =>
            Post(site, path, site.GetText(path), code, new Dictionary<string, string> { ["__EVENTTARGET"] = "ddlKind" });

        /// <summary>
        /// Form values for saving a node. The node-adding test expects them to be stored as
        /// rulewrite ",admin,", priority 1, orderno 3 and rulemodify true. No censor field is
        /// posted, so censor stays false.
        /// </summary>
        static Dictionary<string, string> Node(string name, string target) => new Dictionary<string, string>
        {
            ["FormView0$tbxName"] = name, ["FormView0$hdfWrite"] = ",admin,", ["FormView0$tbxWrite"] = "管理员", ["FormView0$hdfManage"] = "admin",
            ["FormView0$tbxManage"] = "管理员", ["FormView0$lbxPriority0"] = "1", ["FormView0$lbxTarget"] = target, ["FormView0$tbxUrl"] = "x",
            ["FormView0$tbxOrderNo"] = "3", ["FormView0$cbxRuleModify"] = "on", ["FormView0$tbxComment"] = "c", ["FormView0$btnSave"] = " 保 存 "
        };

        /// <summary>
        /// The first four characters of a node code name its flow, so node 00420001 selects flow
        /// 0042. The pattern finds the table cell that ends in the node code, then lazily the first
        /// edit-link postback after it. That control name becomes the event target; &amp;#39; is
        /// how the page encodes the quote around it.
        /// </summary>
        static string Edit(Site site, string path, string page, string code) =>
            Post(site, path, page, code.Substring(0, 4), new Dictionary<string, string> { ["__EVENTTARGET"] = Regex.Match(page, code + "</td>[\\s\\S]*?__doPostBack\\(&#39;(GridView1\\$ctl\\d+\\$lbtEdit)").Groups[1].Value });

        static HttpResponseMessage PostFile(Site site, string path, string page, Dictionary<string, string> fields, string type)
        {
            // The postback is built by hand as multipart content so that a file can be attached.
            var form = new MultipartFormDataContent();
            // Each hidden input in the page is copied back, HTML-decoded, unless the caller
            // supplies that field, so the page's hidden state returns as a browser would send it.
            foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                if (!fields.ContainsKey(m.Groups[1].Value)) form.Add(new StringContent(WebUtility.HtmlDecode(m.Groups[2].Value)), m.Groups[1].Value);
            foreach (var f in fields) form.Add(new StringContent(f.Value), f.Key);
            // ddlKind is taken from the first option in the page that is marked selected and has a
            // numeric value, so the flow shown stays chosen.
            form.Add(new StringContent(Regex.Match(page, "selected=\"selected\" value=\"(\\d+)\"").Groups[1].Value), "ddlKind");
            // The file holds four bytes, which the edit test checks as length(image) = 4. The
            // refusal test sends these same bytes as text/plain, so the declared content type is
            // what decides acceptance.
            var file = new ByteArrayContent(new byte[] { 137, 80, 78, 71 });
            file.Headers.ContentType = new MediaTypeHeaderValue(type);
            form.Add(file, "FormView0$fupImage", "seal.png");
            // The raw response is returned so that callers decide whether to check the status.
            return site.Http.PostAsync(path, form).Result;
        }

        [Theory, InlineData(Flow), InlineData(Kind)]
        public void ListsNodesWithTargetsTotalAndKeyword(string path)
        {
            // Each test names its flow with a random eight-character suffix, so rows from other
            // runs cannot match its assertions.
            string name = "fl" + Guid.NewGuid().ToString("N").Substring(0, 8), code = NewFlow(name);
            var site = new Site().SignIn();
            string page = Open(site, path, code);
            // The total counts the flow row and its two nodes.
            Assert.Contains("id=\"lblTotal\">3<", page);
            Assert.Equal(2, Regex.Matches(page, ">" + name + "B</span>").Count);   // node B and node A's target
            // Searching for node B's name leaves one row, and node A is no longer listed.
            page = Post(site, path, page, code, new Dictionary<string, string> { ["tbxKeyword"] = name + "B", ["btnSearch"] = "搜索" });
            Assert.Contains("id=\"lblTotal\">1<", page);
            Assert.DoesNotContain(name + "A<", page);
        }

        [Fact]
        public void FlowListsOnlyTheFlowsTheUserManages()
        {
            // mine is managed by admin and other by bob, so admin's ddlKind should offer only
            // mine.
            string name = "fl" + Guid.NewGuid().ToString("N").Substring(0, 8), mine = NewFlow(name), other = NewFlow(name + "x", "bob");
            string page = new Site().SignIn().GetText(Flow);
            Assert.Contains("value=\"" + mine + "\"", page);
            Assert.DoesNotContain("value=\"" + other + "\"", page);
        }

        [Theory, InlineData(Flow, "lbtNewNode")]
        public void AddsNodeWithNewCodeWritersAndTarget(string path, string button)
        {
            string name = "fl" + Guid.NewGuid().ToString("N").Substring(0, 8), code = NewFlow(name);
            var site = new Site().SignIn();
            // Clicking lbtNewNode opens the empty node form; the next post saves node C with node
            // A as its target.
            string page = Post(site, path, Open(site, path, code), code, new Dictionary<string, string> { ["__EVENTTARGET"] = button });
            page = Post(site, path, page, code, Node(name + "C", code + "0001"));
            string kinds = Regex.Match(page, "name=\"ddlKind\"[\\s\\S]*?</select>").Value;   // the flow once, still chosen
            Assert.Single(Regex.Matches(kinds, "value=\"" + code + "\""));
            Assert.Contains("selected=\"selected\" value=\"" + code + "\"", kinds);
            Assert.Contains(">" + name + "C</span>", page);   // the list shows the new node
            // Node C gets the suffix 0003, after A's 0001 and B's 0002, and its parent is the flow
            // row. The expected text lists the nine selected columns in order and ends with an
            // empty imagetype, because no seal was sent.
            Assert.Equal(code + "0003|t|" + code + "0001|,admin,|1|3|t|f|",
                Site.Sql("SELECT code, parentid = (SELECT id FROM renlatia_affairkind WHERE code = '" + code + "'), target, rulewrite, priority, orderno, rulemodify, censor, imagetype FROM renlatia_affairkind WHERE name = '" + name + "C'"));
        }

        [Fact]
        public void KindAddsAFlowWithItsManagersThatTheListThenOffers()
        {
            string name = "fl" + Guid.NewGuid().ToString("N").Substring(0, 8), code = NewFlow(name);
            var site = new Site().SignIn();
            // This is computed before the post, so the new top-level flow is expected to take the
            // next four-digit code.
            string next = Site.Sql("SELECT lpad((max(code::int) + 1)::text, 4, '0') FROM renlatia_affairkind WHERE length(code) = 4");
            string page = Post(site, Kind, Open(site, Kind, code), code, new Dictionary<string, string> { ["__EVENTTARGET"] = "lbtNew" });
            page = Post(site, Kind, page, code, Node(name + "N", "0000"));
            // The flow is created at top level (parentid 0), with the signed-in admin as its
            // manager.
            Assert.Equal(next + "|0|admin", Site.Sql("SELECT code, parentid, rulemanage FROM renlatia_affairkind WHERE name = '" + name + "N'"));
            Assert.Contains("value=\"" + next + "\">" + name + "N<", page);
        }

        [Fact]
        public void UserManagingNoFlowIsOfferedNoNewNodeNorForm()
        {
            // This user manages no flow, so the page must render neither the new-node link nor the
            // set-form link.
            Site.AddUser("flownone");
            string page = new Site().SignIn("flownone", "pass123").GetText(Flow);
            Assert.DoesNotContain("lbtNewNode", page);
            Assert.DoesNotContain("lbtSetForm", page);
        }

        [Fact]
        public void EmptyNameIsRefused()
        {
            string name = "fl" + Guid.NewGuid().ToString("N").Substring(0, 8), code = NewFlow(name);
            var site = new Site().SignIn();
            // The three rows under the code prefix are the seeded flow and its two nodes, so
            // nothing was added.
            Post(site, Flow, Open(site, Flow, code), code, Node("", "0000"));
            Assert.Equal("3", Site.Sql("SELECT count(*) FROM renlatia_affairkind WHERE code LIKE '" + code + "%'"));
        }

        [Theory, InlineData(Flow), InlineData(Kind)]
        public void EditsNodeKeepingReplacingAndClearingItsSeal(string path)
        {
            string name = "fl" + Guid.NewGuid().ToString("N").Substring(0, 8), code = NewFlow(name);
            var site = new Site().SignIn();
            // Opening node A's edit form fills the name box with A's current name.
            string page = Edit(site, path, Open(site, path, code), code + "0001");
            Assert.Contains("value=\"" + name + "A\"", page);
            // Saves the node under a new name with a seal; the row then holds the declared content
            // type and the four uploaded bytes.
            page = Text(PostFile(site, path, page, Node(name + "E", code + "0002"), "image/png"));
            string sql = "SELECT name, target, imagetype, length(image) FROM renlatia_affairkind WHERE code = '" + code + "0001'";
            Assert.Equal(name + "E|" + code + "0002|image/png|4", Site.Sql(sql));
            Assert.Contains(">" + name + "E</span>", page);   // the list shows the edit
            // A second save without a file keeps the stored seal, as the unchanged image/png|4
            // shows.
            page = Post(site, path, Edit(site, path, page, code + "0001"), code, Node(name + "F", code + "0002"));
            Assert.Equal(name + "F|" + code + "0002|image/png|4", Site.Sql(sql));
            var clear = Node(name + "G", code + "0002");
            // Ticking cbxImageEmpty removes the seal, so both image columns come back empty.
            clear["FormView0$cbxImageEmpty"] = "on";
            Post(site, path, Edit(site, path, page, code + "0001"), code, clear);
            Assert.Equal(name + "G|" + code + "0002||", Site.Sql(sql));
        }

        [Fact]
        public void SealThatIsNoImageIsRefused()
        {
            string name = "fl" + Guid.NewGuid().ToString("N").Substring(0, 8), code = NewFlow(name);
            var site = new Site().SignIn();
            // Text still requires status 200, because the refusal comes back as a normal page; the
            // row keeps its old name.
            Text(PostFile(site, Flow, Edit(site, Flow, Open(site, Flow, code), code + "0001"), Node(name + "E", "0000"), "text/plain"));
            Assert.Equal(name + "A", Site.Sql("SELECT name FROM renlatia_affairkind WHERE code = '" + code + "0001'"));
        }

        [Theory, InlineData(Flow), InlineData(Kind)]
        public void DeletesNodeWithItsSubCodes(string path)
        {
            string name = "fl" + Guid.NewGuid().ToString("N").Substring(0, 8), code = NewFlow(name);
            // The sub-row's parentid is 1 rather than node A's id, so its removal shows that the
            // delete matches by code prefix.
            Site.Sql("INSERT INTO renlatia_affairkind (parentid, code, name) VALUES (1, '" + code + "00010001', 'sub')");
            var site = new Site().SignIn();
            // Posting lbtDelete from node A's edit form removes A; only the flow and node B
            // remain.
            Post(site, path, Edit(site, path, Open(site, path, code), code + "0001"), code, new Dictionary<string, string> { ["__EVENTTARGET"] = "FormView0$lbtDelete" });
            Assert.Equal(code + "," + code + "0002", Site.Sql("SELECT string_agg(code, ',' ORDER BY code) FROM renlatia_affairkind WHERE code LIKE '" + code + "%'"));
        }

        [Theory, InlineData(Flow), InlineData(Kind)]
        public void SetsTheFlowForm(string path)
        {
            string name = "fl" + Guid.NewGuid().ToString("N").Substring(0, 8), code = NewFlow(name);
            var site = new Site().SignIn();
            // lbtSetForm shows the fmvForm editor, whose memo box must be present before it is
            // posted.
            string page = Post(site, path, Open(site, path, code), code, new Dictionary<string, string> { ["__EVENTTARGET"] = "lbtSetForm" });
            Assert.Contains("fmvForm$tbxMemo", page);
            Post(site, path, page, code, new Dictionary<string, string> { ["fmvForm$tbxMemo"] = "<table>{}</table>", ["fmvForm$tbxRuleList"] = "7", ["fmvForm$tbxRuleListText"] = "P", ["fmvForm$btnSave"] = " 保 存 " });
            // The form settings are stored on the flow's own top-level row.
            Assert.Equal("<table>{}</table>|7|P", Site.Sql("SELECT memo, rulelist, rulelisttext FROM renlatia_affairkind WHERE code = '" + code + "'"));
        }
    }
}
