/*
 * Drives the affair pages of the OA app through a signed-in Site: JSON page methods go through
 * Call, attachments through Upload as multipart forms, and the WebForms list pages through Post
 * and Pager postbacks. Rows are seeded and checked directly with Site.Sql, so the tests depend on
 * the seeded flow kind 0001 with nodes 00010001 to 00010003 and the end node 9999. Each test
 * builds its own subject with Unique so that keyword searches hit only rows from that test. Some
 * tests delete the rows they add and others leave them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace RenlaTia.Tests
{
    /// <summary>~/App/OA/Affair: start, handle, read and list affairs of the seeded flow 0001, and their attachments.</summary>
    public class AffairTests
    {
        /// <summary>
        /// Every page path is built on this prefix, so the page names passed to Call are relative
        /// to the affair folder. The server builds its file.ashx URLs in lower case, and the tests
        /// compare against that lower-case form.
        /// </summary>
        const string P = "/App/OA/Affair/";
        /// <summary>
        /// A small PNG used both as upload content and as a seal image. Downloads are compared with
        /// it byte for byte, and the resize checks read the IHDR fields of the returned images.
        /// </summary>
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAACCAIAAADwyuo0AAAAEElEQVR4nGP4z8AARwzIHABvqgf5gNwAKAAAAABJRU5ErkJggg==");

        /// <summary>
        /// Parses a page method's reply as JSON. A reply carries either a data or an error
        /// property, and tests pick one with GetProperty. If the expected property is missing,
        /// GetProperty throws KeyNotFoundException and the test fails.
        /// </summary>
        static JsonElement Call(Site site, string page, string method, object args = null) =>
            JsonDocument.Parse(site.Method(P + page, method, args)).RootElement;

        /// <summary>
        /// Builds aff plus the first 12 hex digits of a new GUID, 15 characters such as
        /// aff3f2a9c01b7e4. It holds no quotes and no LIKE wildcards, so it can go straight into
        /// SQL literals and patterns.
        /// </summary>
        static string Unique() => "aff" + Guid.NewGuid().ToString("N").Substring(0, 12);

        /// <summary>
        /// date1 is yesterday and date2 is tomorrow, both as yyyy-MM-dd, so rows inserted today
        /// fall strictly inside the range whatever the time of day. search carries the keyword.
        /// </summary>
        static object Dates(string search) => new { date1 = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), date2 = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), search };

        /// <summary>An affair of the seed flow waiting at node 00010001 for the administrator, sent by the given user.</summary>
        static string NewAffair(string subject, string addresser = "admin", string team = "00010001", string comment = "") =>
            Site.Sql("WITH r AS (INSERT INTO renlatia_affair (kind, team, subject, body, memo, comment, recipients, addresser, addressertext, censor) VALUES ('0001', '" + team + "', '" + subject + "', 'body', '{}', '" + comment + "', 'admin', '" + addresser + "', 'X', true) RETURNING id) SELECT id FROM r");

        /// <summary>
        /// Sends the affair id, empty for a new draft, plus copies file parts built from the same
        /// bytes and name, then asserts HTTP 200 and returns the parsed body. Errors such as size
        /// limits also arrive with status 200 and are read from the returned element.
        /// </summary>
        static JsonElement Upload(Site site, string id, string name, byte[] data, string type = "image/png", int copies = 1)
        {
            // As a browser sends it: the file name in raw UTF-8.
            var form = new MultipartFormDataContent { { new StringContent(id), "id" } };
            form.HeaderEncodingSelector = (_, _) => Encoding.UTF8;
            for (int i = 0; i < copies; i++)
            {
                var file = new ByteArrayContent(data);
                file.Headers.ContentType = new MediaTypeHeaderValue(type);
                // The header is set by hand, without validation, so the filename is sent exactly
                // as given. Each part gets its own field name fileN, so the handler sees each copy
                // as a separate file.
                file.Headers.TryAddWithoutValidation("Content-Disposition", "form-data; name=\"file" + i + "\"; filename=\"" + name + "\"");
                form.Add(file);
            }
            // .Result blocks on the async calls because the test methods are synchronous.
            var r = site.Http.PostAsync(P + "Upload.ashx", form).Result;
            string text = r.Content.ReadAsStringAsync().Result;
            // The response body is used as the failure message, so a server error page shows up in
            // the test output.
            Assert.True(r.StatusCode == HttpStatusCode.OK, text);
            return JsonDocument.Parse(text).RootElement;
        }

        [Fact]
        public void StartAnAffairFromADraftAndSendItToTheFirstNode()
        {
            var site = new Site().SignIn();
            // Removes admin's earlier drafts, which are rows whose subject is still null, so that
            // the first getData below returns its error instead of an old draft.
            Site.Sql("DELETE FROM renlatia_affair WHERE subject IS NULL AND addresser = 'admin'");
            Assert.Contains("\"Code\":\"0001\"", Call(site, "Post.aspx", "getKind").GetProperty("data").GetRawText());
            var flow = Call(site, "Post.aspx", "getFlow", new { code = "0001" }).GetProperty("data");
            Assert.Equal("请填写请示事由", flow.GetProperty("tip").GetString());
            // getNode, given the kind code 0001 and no chosen target, returns the flow's first
            // node 00010001 first.
            Assert.Equal("00010001", Call(site, "Post.aspx", "getNode", new { node = "0001", nextNode = "" }).GetProperty("data")[0].GetProperty("Code").GetString());
            // The clerk for that first node is admin, so admin can handle the affair once it has
            // been sent.
            Assert.Equal("admin", Call(site, "Post.aspx", "getClerk", new { nextNode = "00010001" }).GetProperty("data").GetProperty("clerk").GetString());
            Assert.Equal("没有查找到临时附件！", Call(site, "Post.aspx", "getData").GetProperty("error").GetString());

            // Uploading with an empty id creates the draft row and returns its new id. getData
            // then returns that same draft together with the uploaded file.
            string id = Upload(site, "", "a.png", Png).GetProperty("data").GetProperty("id").GetString();
            var draft = Call(site, "Post.aspx", "getData").GetProperty("data");
            Assert.Equal(id, draft.GetProperty("id").GetString());
            Assert.Equal("a.png", draft.GetProperty("file")[0].GetProperty("fileName").GetString());

            // ruleList is the kind's running number, read before the save. It is zero-padded text,
            // and its width must be kept when it is incremented.
            string subject = Unique(), ruleList = Site.Sql("SELECT rulelist FROM renlatia_affairkind WHERE code = '0001'");
            var saved = Call(site, "Post.aspx", "setData", new { id, kind = "0001", nodeText = "请示报告", team = "00010001", title = "t", subject, body = "b", memo = "{}", orderNo = "1", recipients = "admin", recipientsText = "管理员" });
            Assert.Equal("数据保存成功！", saved.GetProperty("data").GetString());
            // Saving with orderNo 1 numbers the affair: orderno becomes 请示 followed by the number
            // read before the save. The team, censor flag and recipients are stored as sent.
            Assert.Equal("00010001|请示" + ruleList + "|true|admin", Site.Sql("SELECT team || '|' || orderno || '|' || censor || '|' || recipients FROM renlatia_affair WHERE id = " + id));
            // The counter rises by one and keeps its width. For example, ruleList 0007 parses to
            // 7, and 8 is padded back to 0008.
            Assert.Equal((int.Parse(ruleList) + 1).ToString().PadLeft(ruleList.Length, '0'), Site.Sql("SELECT rulelist FROM renlatia_affairkind WHERE code = '0001'"));
            // The sent affair shows up in admin's to-do list, because admin is its recipient.
            Assert.Contains(subject, Call(site, "receive.aspx", "getList", Dates(subject)).GetProperty("data").GetRawText());
        }

        [Fact]
        public void StartWithoutDraftInsertsANewAffairWithoutNumber()
        {
            var site = new Site().SignIn();
            string subject = Unique(), ruleList = Site.Sql("SELECT rulelist FROM renlatia_affairkind WHERE code = '0001'");
            // An empty id and an empty orderNo make setData insert a fresh row and take no number.
            Call(site, "Post.aspx", "setData", new { id = "", kind = "0001", nodeText = "请示报告", team = "00010001", title = "t", subject, body = "b", memo = "{}", orderNo = "", recipients = "admin", recipientsText = "管理员" });
            // In PostgreSQL, concatenating with NULL gives NULL. The expected |true therefore
            // shows that orderno is stored as empty text and that the comment JSON holds a submit
            // entry.
            Assert.Equal("|true", Site.Sql("SELECT orderno || '|' || (comment LIKE '%\"result\":\"提交\"%') FROM renlatia_affair WHERE subject = '" + subject + "'"));
            // When no number is taken, the kind's counter stays as it was.
            Assert.Equal(ruleList, Site.Sql("SELECT rulelist FROM renlatia_affairkind WHERE code = '0001'"));
        }

        [Fact]
        public void AttachFromTheFileCabinetAndDropAFile()
        {
            var site = new Site().SignIn();
            // Adds two cabinet files owned by admin, with their contents given as bytea hex
            // literals. ORDER BY id makes src[0] the first row, and splitting the result on
            // newlines gives one id per element.
            string[] src = Site.Sql("WITH r AS (INSERT INTO renlatia_file (kind, addresser, file0, file0name, file0type, file0size) VALUES ('x', 'admin', '\\x616263', 'c.txt', 'text/plain', 3), ('x', 'admin', '\\x78', 'd.txt', 'text/plain', 1) RETURNING id) SELECT id FROM r ORDER BY id").Split('\n');
            // setAttach with an empty id creates a new affair holding a copy of the cabinet file.
            // The first element of the returned array carries the new affair's id.
            var first = Call(site, "Post.aspx", "setAttach", new { id = "", srcId = src[0] })[0];
            string id = first.GetProperty("id").GetString();
            Assert.Equal("c.txt", first.GetProperty("fileName").GetString());
            // Attaching both files again through work.aspx appends them after the existing
            // attachment. Slot 0 already holds c.txt, so they land in slots 1 and 2.
            var more = Call(site, "work.aspx", "setAttach", new { id, srcId = string.Join(",", src) });
            Assert.Equal(new[] { 1, 2 }, new[] { more[0].GetProperty("fid").GetInt32(), more[1].GetProperty("fid").GetInt32() });
            // Slot 2 holds a copy of the second cabinet file, returned here as text.
            Assert.Equal("x", site.GetText("/app/oa/affair/file.ashx?id=" + id + "&fid=2"));

            // delFile answers the text True or False. Slots 1 and 2 are removed through either
            // page, while a non-numeric fid or id returns False.
            Assert.Equal("True", site.Method(P + "Post.aspx", "delFile", new { id, fid = "1" }));
            Assert.Equal("True", site.Method(P + "work.aspx", "delFile", new { id, fid = "2" }));
            Assert.Equal("False", site.Method(P + "work.aspx", "delFile", new { id, fid = "x" }));
            Assert.Equal("False", site.Method(P + "Post.aspx", "delFile", new { id = "x", fid = "0" }));
            // coalesce turns the emptied slots into empty text so the concatenation is not NULL.
            // Only slot 0 is left.
            Assert.Equal("c.txt||", Site.Sql("SELECT file0name || '|' || coalesce(file1name, '') || '|' || coalesce(file2name, '') FROM renlatia_affair WHERE id = " + id));
            Site.Sql("DELETE FROM renlatia_affair WHERE id = " + id + "; DELETE FROM renlatia_file WHERE id IN (" + string.Join(",", src) + ")");
        }

        [Fact]
        public void UploadDownloadAndShowImagesAndSeals()
        {
            var site = new Site().SignIn();
            // NewAffair returns the id of the inserted row.
            string id = NewAffair(Unique());
            var up = Upload(site, id, "图.png", Png).GetProperty("data");
            // The upload fills slot 0 of the existing affair, and its URL is built from the affair
            // id and the slot number.
            Assert.Equal("/app/oa/affair/file.ashx?id=" + id + "&fid=0", up.GetProperty("file")[0].GetProperty("fileUrl").GetString());

            var file = site.Get("/app/oa/affair/file.ashx?id=" + id + "&fid=0");
            Assert.Equal("image/png", file.Content.Headers.ContentType.MediaType);
            // The non-ASCII file name comes back percent-encoded as UTF-8 in the FileName of
            // Content-Disposition.
            Assert.Equal("%E5%9B%BE.png", file.Content.Headers.ContentDisposition.FileName);
            Assert.Equal(Png, file.Content.ReadAsByteArrayAsync().Result);
            // down=1 switches the download to a generic binary type. ToLower makes the check
            // independent of the header's case.
            Assert.Equal("application/octet-stream", site.Get("/app/oa/affair/file.ashx?id=" + id + "&fid=0&down=1").Content.Headers.ContentType.MediaType.ToLower());

            // Without a width parameter, Img.ashx returns the stored bytes unchanged.
            Assert.Equal(Png, site.Get(P + "Img.ashx?id=" + id + "&fid=0").Content.ReadAsByteArrayAsync().Result);
            var small = site.Get(P + "Img.ashx?id=" + id + "&fid=0&width=2");
            Assert.Equal("image/png", small.Content.Headers.ContentType.MediaType);
            byte[] resized = small.Content.ReadAsByteArrayAsync().Result;
            Assert.NotEqual(Png, resized);
            // A PNG begins with an 8-byte signature, followed by the IHDR chunk's 4-byte length
            // and 4-byte type. The big-endian width therefore fills bytes 16 to 19, and byte 19
            // holds its low byte.
            Assert.Equal(2, resized[19]); // IHDR width

            // An 8-digit random code starting with 9, kept apart from the seeded kinds. For
            // example, Next returning 4821733 gives 94821733.
            string code = "9" + new Random().Next(1000000, 9999999);
            // The seal image is stored on the kind row itself. decode with 'base64' turns the
            // base64 text into bytea.
            Site.Sql("INSERT INTO renlatia_affairkind (parentid, code, name, image, imagetype) VALUES (999, '" + code + "', 'seal', decode('" + Convert.ToBase64String(Png) + "', 'base64'), 'image/png')");
            Assert.Equal(Png, site.Get(P + "Seal.ashx?code=" + code).Content.ReadAsByteArrayAsync().Result);
            // size=4 scales the seal. The IHDR height fills bytes 20 to 23, so byte 23 is its low
            // byte.
            Assert.Equal(4, site.Get(P + "Seal.ashx?code=" + code + "&size=4").Content.ReadAsByteArrayAsync().Result[23]); // IHDR height
            // getFlow returns the kind's seal as a base64 data URL of the stored bytes.
            Assert.Equal("data:image/png;base64," + Convert.ToBase64String(Png), Call(site, "work.aspx", "getFlow", new { code }).GetProperty("data").GetProperty("seal").GetString());
            Site.Sql("DELETE FROM renlatia_affairkind WHERE code = '" + code + "'");
        }

        [Fact]
        public void UploadRefusesFilesOverTheUserLimitAndAnEleventhFile()
        {
            var site = new Site().SignIn();
            // A file of 10*1024*1024+1 = 10485761 bytes, one byte over the limit, is refused, and
            // no draft id is handed out.
            var big = Upload(site, "", "big.bin", new byte[10 * 1024 * 1024 + 1], "application/octet-stream");
            Assert.StartsWith("下列附件大小超出10M限制", big.GetProperty("error").GetString());
            Assert.Equal("", big.GetProperty("data").GetProperty("id").GetString());
            // Two file parts in one request are both accepted into a new draft.
            Assert.Equal(2, Upload(site, "", "a.png", Png, copies: 2).GetProperty("data").GetProperty("file").GetArrayLength());

            string id = NewAffair(Unique());
            // Fills all ten name slots, file0name to file9name, so that one more upload has no
            // free slot.
            Site.Sql("UPDATE renlatia_affair SET file0name='f', file1name='f', file2name='f', file3name='f', file4name='f', file5name='f', file6name='f', file7name='f', file8name='f', file9name='f' WHERE id = " + id);
            Assert.Equal("附件上传失败：最多只能上传10个附件！", Upload(site, id, "a.png", Png).GetProperty("error").GetString());
        }

        [Fact]
        public void HandleAnAffairAtItsNodeAndPassItOn()
        {
            var site = new Site().SignIn();
            // The comment column holds the submit entry at index 0, as a sent affair would.
            string subject = Unique(), id = NewAffair(subject, comment: "{\"index\":0,\"result\":\"提交\"}");
            var data = Call(site, "work.aspx", "getData", new { id }).GetProperty("data");
            Assert.Equal("00010001", data.GetProperty("team").GetString());
            Assert.Equal("提交", data.GetProperty("comment")[0].GetProperty("result").GetString());
            // getFlow, given a node code, returns that node's tip.
            Assert.Equal("请审核", Call(site, "work.aspx", "getFlow", new { code = "00010001" }).GetProperty("data").GetProperty("tip").GetString());
            Assert.Equal("00010002", Call(site, "work.aspx", "getNode", new { node = "00010001", nextNode = "" }).GetProperty("data")[0].GetProperty("Code").GetString());
            Assert.Equal("admin", Call(site, "work.aspx", "getClerk", new { nextNode = "00010002" }).GetProperty("data").GetProperty("clerk").GetString());

            // index 1 appends the handler's entry after the submit entry. team is the node the
            // affair moves on to.
            var saved = Call(site, "work.aspx", "setData", new { id, index = "1", node = "00010001", nodeText = "部门审核", team = "00010002", title = "t", subject, memo = "{}", result = "同意", opinion = "好", recipients = "admin", recipientsText = "管理员" });
            Assert.Equal("数据保存成功！", saved.GetProperty("data").GetString());
            var comment = Call(site, "work.aspx", "getData", new { id }).GetProperty("data").GetProperty("comment");
            Assert.Equal(2, comment.GetArrayLength());
            Assert.Equal("好", comment[1].GetProperty("opinion").GetString());
            // After handling, the affair sits at 00010002 and reverttime has been set.
            Assert.Equal("00010002|true", Site.Sql("SELECT team || '|' || (reverttime IS NOT NULL) FROM renlatia_affair WHERE id = " + id));
            // Id 0 matches no row, so getData returns its error.
            Assert.Equal("该信息不存在可能被删除！", Call(site, "work.aspx", "getData", new { id = "0" }).GetProperty("error").GetString());
        }

        [Fact]
        public void NextNodesAndClerksFollowTheFlowRules()
        {
            var site = new Site().SignIn();
            // Chosen targets instead of the next node; the last node ends the flow.
            Assert.Equal("00010003", Call(site, "work.aspx", "getNode", new { node = "00010002", nextNode = "00010003" }).GetProperty("data")[0].GetProperty("Code").GetString());
            // From the last node 00010003, the first next step offered is 9999, the end of the
            // flow.
            Assert.Equal("9999", Call(site, "Post.aspx", "getNode", new { node = "00010003", nextNode = "" }).GetProperty("data")[0].GetProperty("Code").GetString());
            // Writers 0 = the applicant (on Post only), 1/2 = the user's directors (none above the administrator's top station).
            string code = "9" + new Random().Next(100000, 999999) + "0", code2 = code.Substring(0, 7) + "1";
            // Each temporary node carries the writer rule under test in rulewrite: 0 for code and
            // 1 for code2.
            Site.Sql("INSERT INTO renlatia_affairkind (parentid, code, name, rulewrite, rulewritetext) VALUES (999, '" + code + "', 'n', '0', 'z'), (999, '" + code2 + "', 'n', '1', 'z')");
            // The values of the data object are joined in order. On Post, rule 0 resolves to the
            // signed-in applicant and that user's display name.
            Assert.Equal("admin|管理员", string.Join("|", Call(site, "Post.aspx", "getClerk", new { nextNode = code }).GetProperty("data").EnumerateObject().Select(p => p.Value.GetString())));
            // On work, the same rule is passed back as the raw 0.
            Assert.Equal("0", Call(site, "work.aspx", "getClerk", new { nextNode = code }).GetProperty("data").GetProperty("clerk").GetString());
            // Rule 1 finds no director above admin, so both values are empty and join to a single
            // bar.
            Assert.Equal("|", string.Join("|", Call(site, "work.aspx", "getClerk", new { nextNode = code2 }).GetProperty("data").EnumerateObject().Select(p => p.Value.GetString())));
            Site.Sql("DELETE FROM renlatia_affairkind WHERE code IN ('" + code + "', '" + code2 + "')");
        }

        [Fact]
        public void ReadAnAffairMarksItReadAndCountsPrints()
        {
            var site = new Site().SignIn();
            string subject = Unique(), id = NewAffair(subject);
            // getData on View returns the affair and a print line that counts the next print.
            var data = Call(site, "View.aspx", "getData", new { id }).GetProperty("data");
            Assert.Equal(subject, data.GetProperty("subject").GetString());
            Assert.EndsWith("第1次打印", data.GetProperty("print").GetString());
            // Before it is read, the affair is in admin's to-do list.
            Assert.Contains(subject, Call(site, "receive.aspx", "getList", Dates(subject)).GetProperty("data").GetRawText());

            // setData records the read, and setPrint records one print.
            Call(site, "View.aspx", "setData", new { id });
            Call(site, "View.aspx", "setPrint", new { id });
            // ruleread gains admin framed by commas, and both counters go from zero to 1.
            Assert.Equal(",admin,|1|1", Site.Sql("SELECT ruleread || '|' || viewamount || '|' || revertamount FROM renlatia_affair WHERE id = " + id));
            Assert.EndsWith("第2次打印", Call(site, "View.aspx", "getData", new { id }).GetProperty("data").GetProperty("print").GetString());
            // Once read, the affair drops out of the to-do list, so the filtered list is an empty
            // JSON array.
            Assert.Equal("[]", Call(site, "receive.aspx", "getList", Dates(subject)).GetProperty("data").GetRawText());
            Assert.Equal("该信息不存在可能被删除！", Call(site, "View.aspx", "getData", new { id = "0" }).GetProperty("error").GetString());
        }

        [Fact]
        public void AnEndedAffairLeadsItsCopyRecipientToViewWhereReadingTakesItOffTheToDoList()
        {
            var site = new Site().SignIn();
            Site.AddUser("affaircc");
            // The first affair sits at the last node, so handling it ends the flow. The second
            // stays waiting at the first node.
            string subject = Unique(), id = NewAffair(subject, team: "00010003"), waiting = NewAffair(subject + "w");
            // Makes the new user the recipient of the affair that is still running.
            Site.Sql("UPDATE renlatia_affair SET recipients = 'affaircc' WHERE id = " + waiting);
            // Moving the affair to 9999 ends the flow and names the new user as its copy
            // recipient.
            Call(site, "work.aspx", "setData", new { id, index = "1", node = "00010003", nodeText = "办公室归档", team = "9999", title = "t", subject, memo = "{}", result = "同意", opinion = "", recipients = "affaircc", recipientsText = "Taffaircc" });

            var cc = new Site().SignIn("affaircc", "pass123");
            string page = cc.GetText(P + "receive.aspx");
            // The fetched page is posted back with the keyword and the search button. Post
            // replaces page with the result.
            Post(cc, P + "receive.aspx", ref page, new() { ["tbx_Keyword"] = subject, ["btnSearch"] = "搜索" });
            // The ended affair links to View, while the running one links to work.
            Assert.Contains("href=\"View.aspx?id=" + id + "\">" + subject + "<", page);
            Assert.Contains("href=\"work.aspx?id=" + waiting + "\">" + subject + "w<", page);
            // Reading the ended affair through View removes it from the list. The waiting one
            // remains.
            Call(cc, "View.aspx", "setData", new { id });
            page = cc.GetText(P + "receive.aspx");
            Post(cc, P + "receive.aspx", ref page, new() { ["tbx_Keyword"] = subject, ["btnSearch"] = "搜索" });
            Assert.DoesNotContain(">" + subject + "<", page);
            Assert.Contains(">" + subject + "w<", page);
        }

        [Fact]
        public void OthersCannotReachAnAffairOrACabinetFileTheyHaveNoPartIn()
        {
            var admin = new Site().SignIn();
            Site.AddUser("affairother");
            var other = new Site().SignIn("affairother", "pass123");
            string subject = Unique(), id = NewAffair(subject);
            Upload(admin, id, "a.png", Png);
            // A user with no part in the affair gets an empty body for its image.
            Assert.Empty(other.Get(P + "Img.ashx?id=" + id + "&fid=0").Content.ReadAsByteArrayAsync().Result);
            Assert.Equal("False", other.Method(P + "Post.aspx", "delFile", new { id, fid = "0" }));
            Assert.Equal("False", other.Method(P + "work.aspx", "delFile", new { id, fid = "0" }));
            // Handling another user's affair is refused with the save-failure message.
            var saved = Call(other, "work.aspx", "setData", new { id, index = "1", node = "00010001", nodeText = "n", team = "00010002", title = "t", subject = "x", memo = "{}", result = "同意", opinion = "", recipients = "affairother", recipientsText = "T" });
            Assert.Equal("数据保存失败！", saved.GetProperty("error").GetString());
            // The attachment, subject and recipients are all unchanged.
            Assert.Equal("a.png|" + subject + "|admin", Site.Sql("SELECT file0name || '|' || subject || '|' || recipients FROM renlatia_affair WHERE id = " + id));

            // admin's own cabinet file, in no kind the other user may read
            string src = Site.Sql("WITH r AS (INSERT INTO renlatia_file (kind, addresser, file0, file0name, file0type, file0size) VALUES ('x', 'admin', '\\x616263', 'c.txt', 'text/plain', 3) RETURNING id) SELECT id FROM r");
            // Both pages return an empty array for a cabinet file the user may not read, and no
            // affair is created for it.
            Assert.Equal(0, Call(other, "work.aspx", "setAttach", new { id = "", srcId = src }).GetArrayLength());
            Assert.Equal(0, Call(other, "Post.aspx", "setAttach", new { id = "", srcId = src }).GetArrayLength());
            Site.Sql("DELETE FROM renlatia_file WHERE id = " + src);
        }

        [Fact]
        public void AUserWithAnApostropheUploadsAndListsTheirAffairs()
        {
            Site.AddUser("o''neil"); // '' is one quote in both the SQLite and the PostgreSQL literal
            // Inside SQL text the quote is doubled. The HTTP sign-in below uses the real name with
            // a single quote.
            Site.Sql("DELETE FROM renlatia_affair WHERE addresser = 'o''neil'");
            var site = new Site().SignIn("o'neil", "pass123");
            string id = Upload(site, "", "a.png", Png).GetProperty("data").GetProperty("id").GetString();
            // The stored addresser holds a single quote.
            Assert.Equal("o'neil", Site.Sql("SELECT addresser FROM renlatia_affair WHERE id = " + id));
            Assert.Equal(id, Call(site, "Post.aspx", "getData").GetProperty("data").GetProperty("id").GetString());
            string subject = Unique();
            // NewAffair pastes the addresser directly into its SQL, so it needs the doubled quote.
            NewAffair(subject, "o''neil");
            // The user's own List page finds the affair by its subject.
            Assert.Equal(subject, Call(site, "List.aspx", "getList", Dates(subject)).GetProperty("data")[0].GetProperty("subject").GetString());
        }

        [Fact]
        public void QuotesInSubjectsFileNamesAndOpinionsKeepTheJsonValid()
        {
            var site = new Site().SignIn();
            // The subject ends in "q", which puts double quotes into the JSON replies.
            string subject = Unique() + "\"q\"", id = NewAffair(subject, comment: "{\"index\":0,\"result\":\"提交\"}");
            // In a standard PostgreSQL literal the backslash is literal, so title is stored as a\b
            // with one backslash.
            Site.Sql("UPDATE renlatia_affair SET title = 'a\\b', file0name = 'say \"hi\".txt', file0size = 1 WHERE id = " + id);
            var view = Call(site, "View.aspx", "getData", new { id }).GetProperty("data");
            Assert.Equal(subject, view.GetProperty("subject").GetString());
            Assert.Equal("a\\b", view.GetProperty("title").GetString());
            Assert.Equal("say \"hi\".txt", view.GetProperty("file")[0].GetProperty("fileName").GetString());
            Assert.Equal(subject, Call(site, "work.aspx", "getData", new { id }).GetProperty("data").GetProperty("subject").GetString());

            // The opinion contains quotes and ends in a backslash. It must survive a save followed
            // by a reload.
            Call(site, "work.aspx", "setData", new { id, index = "1", node = "00010001", nodeText = "部门审核", team = "00010002", title = "t", subject, memo = "{}", result = "同意", opinion = "他说\"好\"\\", recipients = "admin", recipientsText = "管理员" });
            Assert.Equal("他说\"好\"\\", Call(site, "work.aspx", "getData", new { id }).GetProperty("data").GetProperty("comment")[1].GetProperty("opinion").GetString());
        }

        /// <summary>
        /// Posts a WebForms postback built from the current page and the given fields. It replaces
        /// page with the response for the next postback, asserts 200 with the body as the message,
        /// and also returns the body.
        /// </summary>
        static string Post(Site site, string path, ref string page, Dictionary<string, string> fields)
        {
            var r = site.PostBack(path, page, fields);
            page = r.Content.ReadAsStringAsync().Result;
            Assert.True(r.StatusCode == HttpStatusCode.OK, page);
            return page;
        }

        /// <summary>
        /// Returns the full control name of a pager dropdown inside GridView1, such as
        /// GridView1$ctl23$ddlPageIndex. The ctl number depends on rendering, so it is read from
        /// the current page, and a failed match gives an empty string.
        /// </summary>
        static string Pager(string page, string id) => Regex.Match(page, "name=\"(GridView1\\$ctl\\d+\\$" + id + ")\"").Groups[1].Value;

        [Fact]
        public void ListMyAffairsWithFiltersPagingAndBulkDelete()
        {
            var site = new Site().SignIn();
            string subject = Unique();
            // generate_series(10, 30) inserts 21 rows with subjects ending in 10 to 30. All
            // suffixes have two digits, so the prefix subject1 matches only 10 to 19.
            Site.Sql("INSERT INTO renlatia_affair (kind, team, subject, addresser, censor) SELECT '0001', '00010001', '" + subject + "' || n, 'admin', true FROM generate_series(10, 30) n");
            Assert.Equal(21, Call(site, "List.aspx", "getList", Dates(subject)).GetProperty("data").GetArrayLength());

            string page = site.GetText(P + "List.aspx");
            Post(site, P + "List.aspx", ref page, new() { ["tbx_Keyword"] = subject, ["btnSearch"] = "搜索" });
            Assert.Contains("当前有21件已建事务", page);
            // The default page size shows 20 rows on the first page.
            Assert.Equal(20, Regex.Matches(page, ">" + subject).Count);
            Assert.Contains("第2页/共2页", page);
            // __EVENTTARGET names the dropdown as the control raising the postback. Value 1 is the
            // second page, counted from zero, and holds only the 21st row.
            Post(site, P + "List.aspx", ref page, new() { ["tbx_Keyword"] = subject, ["__EVENTTARGET"] = Pager(page, "ddlPageIndex"), [Pager(page, "ddlPageIndex")] = "1" });
            Assert.Single(Regex.Matches(page, ">" + subject));
            // A page size of 50 fits all 21 rows on one page.
            Post(site, P + "List.aspx", ref page, new() { ["tbx_Keyword"] = subject, ["__EVENTTARGET"] = Pager(page, "ddlPageSize"), [Pager(page, "ddlPageSize")] = "50" });
            Assert.Equal(21, Regex.Matches(page, ">" + subject).Count);
            // Changing the kind dropdown raises its own postback.
            Post(site, P + "List.aspx", ref page, new() { ["tbx_Keyword"] = subject, ["__EVENTTARGET"] = "ddl_Kind", ["ddl_Kind"] = "0001" });
            Assert.DoesNotContain("value=\"" + subject + "\"", page); // a new kind clears the keyword
            // Other affairs of kind 0001 may already exist, so the count is at least 21.
            Assert.True(int.Parse(Regex.Match(page, "当前有(\\d+)件已建事务").Groups[1].Value) >= 21);

            Post(site, P + "List.aspx", ref page, new() { ["tbx_Keyword"] = subject + "1", ["btnSearch"] = "搜索" });
            var boxes = Regex.Matches(page, "name=\"(GridView1\\$ctl\\d+\\$cbxCheck)\"");
            // Suffixes 10 to 19 match, giving 10 checkboxes.
            Assert.Equal(10, boxes.Count); // ...10 to ...19
            // Only the first box is checked, so exactly one affair is deleted and one log line is
            // written.
            Post(site, P + "List.aspx", ref page, new() { ["tbx_Keyword"] = subject + "1", [boxes[0].Groups[1].Value] = "on", ["__EVENTTARGET"] = "lbtDeleteAll" });
            Assert.Equal("20", Site.Sql("SELECT count(*) FROM renlatia_affair WHERE subject LIKE '" + subject + "%'"));
            Assert.Equal("1", Site.Sql("SELECT count(*) FROM system_log WHERE message LIKE '删除事务“" + subject + "%”成功'"));
        }

        [Fact]
        public void WaitingHandledAndFinishedListsShowOnlyTheUsersAffairs()
        {
            var site = new Site().SignIn();
            string subject = Unique();
            NewAffair(subject + "w");                                                  // waiting for admin
            NewAffair(subject + "h", "bob", comment: "{\"clerk\":\"admin\"}");         // handled by admin
            NewAffair(subject + "f", team: "9999");                                    // finished, started by admin
            NewAffair(subject + "o", "bob", "9999", "{\"clerk\":\"carol\"}");          // someone else's
            // Giving other recipients to the rows marked h, f and o keeps them off admin's to-do
            // list.
            Site.Sql("UPDATE renlatia_affair SET recipients = 'carol' WHERE subject IN ('" + subject + "h', '" + subject + "f', '" + subject + "o')");
            // Each page must show exactly its one matching row, both in the JSON list and in the
            // rendered grid with its count line.
            foreach (var (page, mark, total) in new[] { ("receive.aspx", "w", "1件待办事务"), ("worked.aspx", "h", "1件已办事务"), ("find.aspx", "f", "1件办毕事务") })
            {
                var list = Call(site, page, "getList", Dates(subject)).GetProperty("data");
                Assert.Equal(subject + mark, Assert.Single(list.EnumerateArray()).GetProperty("subject").GetString());
                string html = site.GetText(P + page);
                // Post already writes the response into html through ref. Assigning its return
                // value stores the same text again.
                html = Post(site, P + page, ref html, new() { ["tbx_Keyword"] = subject, ["btnSearch"] = "搜索" });
                Assert.Contains("当前有" + total, html);
                Assert.Contains(">" + subject + mark + "<", html);
            }
        }
    }
}
