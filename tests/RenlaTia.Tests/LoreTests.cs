/*
 * Exercises the knowledge-base pages, handlers and page methods over HTTP and checks their output
 * against renlatia_lorekind, renlatia_lore and system_log. Kinds are managed by posting FormView1
 * buttons after Select has chosen a tree node. Items are created through the upload handler and
 * then filled in by SQL. The view, file and image handlers are read back from the same signed-in
 * client. Bmp builds pictures whose header fields the SQL checks read back. Several tests add a
 * second user to show what is withheld from someone who is neither a recipient nor a reader.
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
    /// <summary>Knowledge base (~/App/OA/Lore): kinds, upload, the item list, reading an item and the latest-items list.</summary>
    public class LoreTests
    {
        const string Admin = "/App/OA/Lore/Admin/Kind.aspx", Adm = "/App/OA/Lore/Adm/Kind.aspx", List = "/App/OA/Lore/Adm/List.aspx", View = "/App/OA/Lore/View.aspx";

        /// <summary>
        /// A random eight-character suffix keeps names unique across runs, so equality and LIKE
        /// checks touch only this test's rows.
        /// </summary>
        static string Name(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        static string Post(Site site, string path, string page, Dictionary<string, string> fields)
        {
            var r = site.PostBack(path, page, fields);
            string text = r.Content.ReadAsStringAsync().Result;
            // The path in the message tells which page failed when a test posts to several.
            Assert.True(r.StatusCode == HttpStatusCode.OK, path + ": " + r.StatusCode + " " + text);
            return text;
        }

        /// <summary>Selects the tree node that shows this text.</summary>
        static string Select(Site site, string path, string page, string text) => Post(site, path, page, new Dictionary<string, string>
        {
            ["__EVENTTARGET"] = "TreeView1",
            ["__EVENTARGUMENT"] = Regex.Match(page, "&#39;(sel\\|[^&]+)&#39;\\)\">" + Regex.Escape(text) + "</a>").Groups[1].Value
        });

        /// <summary>
        /// The entry named by button is posted with a dummy value, which makes that submit button
        /// the one the page acts on.
        /// </summary>
        static Dictionary<string, string> KindFields(string name, string button) => new Dictionary<string, string>
        {
            ["FormView1$tbxName"] = name, ["FormView1$tbxOrderNo"] = "5", ["FormView1$cbxCensor"] = "on",
            ["FormView1$hdfWrite"] = "admin", ["FormView1$tbxWrite"] = "管理员", [button] = "x"
        };

        /// <summary>
        /// Codes are zero-padded to four characters, so the text maximum is also the numeric
        /// maximum: 0012 gives 0013.
        /// </summary>
        static string NextTopCode() => Site.Sql("SELECT lpad((max(code)::int + 1)::text, 4, '0') FROM renlatia_lorekind WHERE length(code) = 4");

        /// <summary>A 24-bit BMP (width * 3 a multiple of 4).</summary>
        static byte[] Bmp(int w, int h)
        {
            // 54 header bytes plus three bytes per pixel, with no row padding added; every pixel
            // byte stays zero. Bmp(8, 2) is 54 + 48 = 102 bytes, and Bmp(1400, 10) is 42054 bytes.
            var b = new byte[54 + w * 3 * h];
            b[0] = (byte)'B'; b[1] = (byte)'M'; b[26] = 1; b[28] = 24;
            // Offset 2 holds the whole file length, which the O'Neil test compares with the stored
            // size; offset 10 holds 54, where the pixels start.
            BitConverter.GetBytes(b.Length).CopyTo(b, 2); BitConverter.GetBytes(54).CopyTo(b, 10); BitConverter.GetBytes(40).CopyTo(b, 14);
            // BitConverter writes in the machine's byte order, while the SQL checks read these
            // fields low byte first.
            BitConverter.GetBytes(w).CopyTo(b, 18); BitConverter.GetBytes(h).CopyTo(b, 22);
            return b;
        }

        static JsonElement Upload(Site site, string id, string kind, params (string name, string type, byte[] data)[] files)
        {
            // An empty id makes the handler start a new item; passing a returned id adds the files
            // to that item, as the upload test shows.
            var form = new MultipartFormDataContent { { new StringContent(id), "id" }, { new StringContent(kind), "kind" } };
            foreach (var f in files)
            {
                var c = new ByteArrayContent(f.data);
                c.Headers.ContentType = new MediaTypeHeaderValue(f.type);
                // Every file goes under the same form field name, "file".
                form.Add(c, "file", f.name);
            }
            var r = site.Http.PostAsync("/App/OA/Lore/Adm/Upload.ashx", form).Result;
            string text = r.Content.ReadAsStringAsync().Result;
            Assert.True(r.StatusCode == HttpStatusCode.OK, text);
            // The handler answers with a JSON array that holds one entry per file.
            return JsonDocument.Parse(text).RootElement;
        }

        /// <summary>An item with a text and a picture attachment, uploaded, then given a subject, body and recipients.</summary>
        static string Item(Site site, string subject, string recipients = "admin")
        {
            // Kind 0001 must already exist; the item's id is read from the first file's entry.
            string id = Upload(site, "", "0001", ("a.txt", "text/plain", Encoding.UTF8.GetBytes("hello")), ("p.bmp", "image/bmp", Bmp(8, 2)))[0].GetProperty("id").GetString();
            // The body is stored HTML-escaped, and the view later shows it decoded as <b>body</b>.
            Site.Sql("UPDATE renlatia_lore SET subject = '" + subject + "', body = '&lt;b&gt;body&lt;/b&gt;', recipients = '" + recipients + "' WHERE id = " + id);
            return id;
        }

        [Fact]
        public void AdminAddsTopAndChildKindsEditsThemAndDeletesOnlyEmptyOnes()
        {
            var site = new Site().SignIn();
            string name = Name("K"), code = NextTopCode();
            string page = Post(site, Admin, site.GetText(Admin), new Dictionary<string, string> { ["FormView1$btnNew"] = "x" });
            page = Post(site, Admin, page, KindFields(name, "FormView1$InsertButton"));
            Assert.Contains("alert('成功：当前分类增加成功！')", page);
            // The new kind takes the next top code, with parentid 0 and the posted order, censor
            // and writer fields.
            Assert.Equal(code + "|0|5|true|admin|管理员", Site.Sql("SELECT code || '|' || parentid || '|' || orderno || '|' || censor || '|' || rulewrite || '|' || rulewritetext FROM renlatia_lorekind WHERE name = '" + name + "'"));
            string id = Site.Sql("SELECT id FROM renlatia_lorekind WHERE code = '" + code + "'");

            // Selecting the new kind makes btnInsert add a child under it, coded with 0001
            // appended and pointing at the kind's id.
            page = Select(site, Admin, page, name);
            page = Post(site, Admin, page, KindFields(name + "c", "FormView1$btnInsert"));
            Assert.Equal(code + "0001|" + id, Site.Sql("SELECT code || '|' || parentid FROM renlatia_lorekind WHERE name = '" + name + "c'"));

            // The tree still has the top kind selected, so btnUpdate renames that row.
            page = Post(site, Admin, page, KindFields(name + "x", "FormView1$btnUpdate"));
            Assert.Contains("alert('成功：当前分类修改成功！')", page);
            Assert.Equal(name + "x", Site.Sql("SELECT name FROM renlatia_lorekind WHERE code = '" + code + "'"));

            // A kind holding items, even in a child kind, is not deleted.
            Site.Sql("INSERT INTO renlatia_lore (kind, subject) VALUES ('" + code + "0001', 'k')");
            // The item sits only in the child kind, yet the parent's delete is refused and both
            // rows stay.
            page = Post(site, Admin, page, new Dictionary<string, string> { ["FormView1$btnDelete"] = "x" });
            Assert.Contains("alert('失败：当前分类下有记录，请删除记录后重试！')", page);
            Assert.Equal("2", Site.Sql("SELECT count(*) FROM renlatia_lorekind WHERE code LIKE '" + code + "%'"));

            Site.Sql("DELETE FROM renlatia_lore WHERE kind = '" + code + "0001'");
            // Once the kind is empty, delete removes it together with its child and logs one row
            // under the renamed name.
            page = Post(site, Admin, page, new Dictionary<string, string> { ["FormView1$btnDelete"] = "x" });
            Assert.Contains("alert('成功：当前分类删除成功！')", page);
            Assert.Equal("0", Site.Sql("SELECT count(*) FROM renlatia_lorekind WHERE code LIKE '" + code + "%'"));
            Assert.Equal("1", Site.Sql("SELECT count(*) FROM system_log WHERE message = '删除信知识管理分类设置“" + name + "x”成功'"));
        }

        [Fact]
        public void ManagerSeesTheKindsHeManagesAndAddsUnderTheSelectedOne()
        {
            var site = new Site().SignIn();
            string mine = Name("M"), other = Name("O"), code = NextTopCode();
            // mine is managed by bob and admin, and other only by bob. other is a child of mine by
            // code, but the page must still hide it from admin.
            Site.Sql("INSERT INTO renlatia_lorekind (parentid, code, name, rulemanage) VALUES (0, '" + code + "', '" + mine + "', 'bob,admin'), (0, '" + code + "0001', '" + other + "', 'bob')");
            string page = site.GetText(Adm);
            Assert.Contains(">" + mine + "</a>", page);
            Assert.DoesNotContain(other, page);

            page = Select(site, Adm, page, mine);
            page = Post(site, Adm, page, new Dictionary<string, string> { ["FormView1$btnNew"] = "x" });
            page = Post(site, Adm, page, KindFields(mine + "c", "FormView1$btnInsert"));
            Assert.Contains("alert('成功：当前分类增加成功！')", page);
            // Code 0001 under mine is taken by other, so the new child gets 0002.
            Assert.Equal(code + "0002", Site.Sql("SELECT code FROM renlatia_lorekind WHERE name = '" + mine + "c'"));
        }

        [Fact]
        public void UploadPutsSeveralFilesIntoOneItemAndShrinksWidePictures()
        {
            var site = new Site().SignIn();
            // a.txt holds five bytes, reported as 5B. The picture's 42054 uploaded bytes are
            // reported as 42054 / 1024 = 41.07KB, its size as sent.
            var r = Upload(site, "", "0001", ("a.txt", "text/plain", Encoding.UTF8.GetBytes("hello")), ("wide.bmp", "image/bmp", Bmp(1400, 10)));
            string id = r[0].GetProperty("id").GetString();
            Assert.Equal(new[] { "0:a.txt:5B", "1:wide.bmp:41.07KB" }, r.EnumerateArray().Select(f => f.GetProperty("fid").ToString() + ":" + f.GetProperty("fileName").GetString() + ":" + f.GetProperty("fileSize").GetString()));
            Assert.All(r.EnumerateArray(), f => Assert.Equal(id, f.GetProperty("id").GetString()));

            r = Upload(site, id, "0001", ("b.txt", "text/plain", Encoding.UTF8.GetBytes("more")));
            // Sending the existing id appends the file: the next index after 0 and 1 is 2.
            Assert.Equal("2", r[0].GetProperty("fid").ToString());
            // The stored picture's width, read low byte first from bytes 18 and 19, is 700, so the
            // uploaded width of 1400 was halved.
            Assert.Equal("0001|admin|管理员|a.txt|5|wide.bmp|image/bmp|700|b.txt|4", Site.Sql("SELECT kind || '|' || addresser || '|' || addressertext || '|' || file0name || '|' || file0size || '|' || file1name || '|' || file1type || '|' || (get_byte(file1, 18) + 256 * get_byte(file1, 19)) || '|' || file2name || '|' || file2size FROM renlatia_lore WHERE id = " + id));
        }

        [Fact]
        public void ListFiltersPagesAndDeletesCheckedItemsWithLogRows()
        {
            var site = new Site().SignIn();
            string key = Name("L");
            // Twelve items named key-1 to key-12, all in kind 0001 and all sent by admin.
            Site.Sql("INSERT INTO renlatia_lore (kind, subject, addresser, addressertext) SELECT '0001', '" + key + "-' || g, 'admin', 'A' FROM generate_series(1, 12) g");
            // The search fields are copied into each later post so that paging and deleting work
            // on the same result set.
            var search = new Dictionary<string, string> { ["Addresser"] = "*", ["Date1"] = "01/01/2000", ["Date2"] = "12/31/2099", ["ddl_Kind"] = "", ["tbx_Keyword"] = key };
            string page = Post(site, List, site.GetText(List), new Dictionary<string, string>(search) { ["btnSearch"] = "查询" });
            Assert.Contains("当前有12条记录", page);
            // Ten of the twelve items show on the first page.
            Assert.Equal(10, Regex.Matches(page, ">" + key + "-\\d+</a>").Count);

            string index = Regex.Match(page, "name=\"(GridView1\\$ctl\\d+\\$ddlPageIndex)\"").Groups[1].Value;
            // Choosing page index 1 in the pager drop-down shows the last two items, key-2 then
            // key-1.
            page = Post(site, List, page, new Dictionary<string, string>(search) { ["__EVENTTARGET"] = index, [index] = "1" });
            Assert.Equal(new[] { key + "-2", key + "-1" }, Regex.Matches(page, ">(" + key + "-\\d+)</a>").Select(m => m.Groups[1].Value));

            // The pager index is posted again so that the delete-all postback acts on the second
            // page; every checkbox on that page is ticked.
            var fields = new Dictionary<string, string>(search) { [index] = "1", ["__EVENTTARGET"] = Regex.Match(page, "__doPostBack\\(&#39;(GridView1\\$ctl\\d+\\$lbtDeleteAll)").Groups[1].Value };
            foreach (Match m in Regex.Matches(page, "name=\"(GridView1\\$ctl\\d+\\$cbxCheck)\"")) fields[m.Groups[1].Value] = "on";
            page = Post(site, List, page, fields);
            Assert.Contains("当前有10条记录", page);
            Assert.Equal("10", Site.Sql("SELECT count(*) FROM renlatia_lore WHERE subject LIKE '" + key + "-%'"));
            // Each deleted item leaves its own log row.
            Assert.Equal("2", Site.Sql("SELECT count(*) FROM system_log WHERE message IN ('删除信息“" + key + "-1”成功', '删除信息“" + key + "-2”成功')"));
        }

        [Fact]
        public void GetKindGivesWritableKindsAndGetListTheUsersOwnItems()
        {
            var site = new Site().SignIn();
            string closed = Name("C"), key = Name("G");
            // closed is writable only by bob, so getKind must leave it out for admin.
            Site.Sql("INSERT INTO renlatia_lorekind (parentid, code, name, rulewrite) VALUES (0, '" + NextTopCode() + "', '" + closed + "', 'bob')");
            // Both subjects match the search key, but only the first was sent by admin, so getList
            // returns just that one.
            Site.Sql("INSERT INTO renlatia_lore (kind, subject, addresser, addressertext) VALUES ('0001', '" + key + "', 'admin', 'A'), ('0001', '" + key + "b', 'bob', 'B')");
            var kinds = JsonDocument.Parse(site.Method(List, "getKind")).RootElement.GetProperty("data");
            Assert.Contains(kinds.EnumerateArray(), k => k.GetProperty("code").GetString() == "0001");
            Assert.DoesNotContain(kinds.EnumerateArray(), k => k.GetProperty("name").GetString() == closed);

            var items = JsonDocument.Parse(site.Method(List, "getList", new { kind = "0001", search = key })).RootElement.GetProperty("data");
            Assert.Equal(new[] { key }, items.EnumerateArray().Select(i => i.GetProperty("subject").GetString()));
        }

        [Fact]
        public void ViewShowsTheItemLinksItsAttachmentsAndMarksItRead()
        {
            var site = new Site().SignIn();
            string subject = Name("V"), id = Item(site, subject);
            // Viewing as a recipient shows the item and, as the row check confirms, records admin
            // as reader and raises viewamount to 1.
            string page = site.GetText(View + "?id=" + id);
            Assert.Contains("<h3>" + subject + "</h3>", page);
            Assert.Contains("<b>body</b>", page);
            // The attachment list is written into the page as JSON inside a linkFile call, with
            // sizes formatted as in the upload response.
            Assert.Contains("linkFile('Files','/App/OA/Lore/File.ashx',[{\"id\":\"" + id + "\",\"fid\":0,\"fileName\":\"a.txt\",\"fileSize\":\"5B\"},{\"id\":\"" + id + "\",\"fid\":1,\"fileName\":\"p.bmp\"", page);
            Assert.Equal(",admin,|管理员|1", Site.Sql("SELECT ruleread || '|' || rulereadtext || '|' || viewamount FROM renlatia_lore WHERE id = " + id));

            var file = site.Get("/App/OA/Lore/File.ashx?id=" + id + "&fid=0");
            Assert.Equal("hello", file.Content.ReadAsStringAsync().Result);
            Assert.Equal("a.txt", file.Content.Headers.ContentDisposition.FileName);
            var img = site.Get("/App/OA/Lore/Img.ashx?id=" + id + "&fid=1");
            Assert.Equal("image/bmp", img.Content.Headers.ContentType.MediaType);
            // The eight-pixel-wide picture comes back byte for byte.
            Assert.Equal(Bmp(8, 2), img.Content.ReadAsByteArrayAsync().Result);
            // Asking Img.ashx for the text attachment gives an empty body.
            Assert.Empty(site.Get("/App/OA/Lore/Img.ashx?id=" + id + "&fid=0").Content.ReadAsByteArrayAsync().Result);
        }

        [Fact]
        public void ViewShowsNothingToWhomTheItemIsNotSent()
        {
            // The item goes to a recipient other than lorebob. lorebob therefore sees neither the
            // item nor its files, and viewamount stays 0.
            string subject = Name("N"), id = Item(new Site().SignIn(), subject, "somebody");
            Site.AddUser("lorebob");
            string page = new Site().SignIn("lorebob", "pass123").GetText(View + "?id=" + id);
            Assert.DoesNotContain(subject, page);
            Assert.DoesNotContain("linkFile('Files'", page);
            Assert.Equal("0", Site.Sql("SELECT viewamount FROM renlatia_lore WHERE id = " + id));
        }

        [Fact]
        public void ViewPageMethodsGiveTheItemAndMarkItRead()
        {
            var site = new Site().SignIn();
            string subject = Name("P"), id = Item(site, subject);
            // GetDetail returns the subject and body as stored, with the body still escaped.
            Assert.Equal("{\"subject\":\"" + subject + "\",\"body\":\"&lt;b&gt;body&lt;/b&gt;\"}", site.Method(View, "GetDetail", new { id }));
            var data = JsonDocument.Parse(site.Method(View, "getData", new { id })).RootElement.GetProperty("data");
            Assert.Equal("<b>body</b>", data.GetProperty("body").GetString());
            // Each file in getData carries a lower-cased File.ashx link, here for fid 1.
            Assert.Equal("/app/oa/lore/file.ashx?id=" + id + "&fid=1", data.GetProperty("file")[1].GetProperty("fileUrl").GetString());
            Assert.StartsWith("发布人：管理员", data.GetProperty("foot").GetString());
            // getData alone leaves ruleread empty; setData then records admin as a reader.
            Assert.Equal("", Site.Sql("SELECT coalesce(ruleread, '') FROM renlatia_lore WHERE id = " + id));
            Assert.Contains("\"data\":\"true\"", site.Method(View, "setData", new { id }));
            Assert.Equal(",admin,", Site.Sql("SELECT ruleread FROM renlatia_lore WHERE id = " + id));
        }

        [Fact]
        public void ImgAndGetDetailFollowTheReadRule()
        {
            string code = NextTopCode(), subject = Name("R"), id = Item(new Site().SignIn(), subject, "somebody");
            // The item is moved into a kind readable only by somebody, so bob is neither a reader
            // of the kind nor a recipient.
            Site.Sql("INSERT INTO renlatia_lorekind (parentid, code, name, ruleread) VALUES (0, '" + code + "', '" + Name("R") + "', 'somebody')");
            Site.Sql("UPDATE renlatia_lore SET kind = '" + code + "' WHERE id = " + id);
            Site.AddUser("lorebob");
            var bob = new Site().SignIn("lorebob", "pass123");
            // The image handler gives bob an empty body, and GetDetail leaves out the subject.
            Assert.Empty(bob.Get("/App/OA/Lore/Img.ashx?id=" + id + "&fid=1").Content.ReadAsByteArrayAsync().Result);
            Assert.DoesNotContain(subject, bob.Method(View, "GetDetail", new { id }));
        }

        [Fact]
        public void ViewAndGetDetailKeepQuotesAndBackslashes()
        {
            var site = new Site().SignIn();
            string subject = Name("Q") + " \"x\"", id = Item(site, subject);
            // The C# literal puts a single backslash into body, and the file name gets double
            // quotes.
            Site.Sql("UPDATE renlatia_lore SET body = 'a\\b', file0name = 'say \"hi\".txt' WHERE id = " + id);
            var detail = JsonDocument.Parse(site.Method(View, "GetDetail", new { id })).RootElement;
            Assert.Equal(subject + "|a\\b", detail.GetProperty("subject").GetString() + "|" + detail.GetProperty("body").GetString());
            // The linkFile argument is cut out of the page and parsed, so its quotes must be
            // escaped as valid JSON.
            string files = Regex.Match(site.GetText(View + "?id=" + id), @"linkFile\('Files','/App/OA/Lore/File\.ashx',(\[.*?\])\);").Groups[1].Value;
            Assert.Equal("say \"hi\".txt", JsonDocument.Parse(files).RootElement[0].GetProperty("fileName").GetString());
        }

        [Fact]
        public void UploadByAUserWithAQuoteInHisNameStoresHimAndTheShrunkPictureWhole()
        {
            Site.AddUser("loreoneil");
            // The doubled quote stores the true name O'Neil.
            Site.Sql("UPDATE system_userdetail SET truename = 'O''Neil' WHERE username = 'loreoneil'");
            string id = Upload(new Site().SignIn("loreoneil", "pass123"), "", "0001", ("wide.bmp", "image/bmp", Bmp(1400, 10)))[0].GetProperty("id").GetString();
            // Compares the stored picture's length with the file-length field in its bytes 2 to 4.
            // A match shows the shrunk picture was saved in full, with the addresser's name kept
            // intact.
            Assert.Equal("loreoneil|O'Neil|true", Site.Sql("SELECT addresser || '|' || addressertext || '|' || (octet_length(file0) = get_byte(file0, 2) + 256 * get_byte(file0, 3) + 65536 * get_byte(file0, 4)) FROM renlatia_lore WHERE id = " + id));
        }

        [Fact]
        public void LatestItemsOpenForAUserWithAnApostrophe()
        {
            // The doubled quote is passed as written, while the sign-in below uses o'lore. No
            // assertion follows, so the test relies on the request to Item.aspx going through.
            Site.AddUser("o''lore");
            new Site().SignIn("o'lore", "pass123").GetText("/App/OA/Lore/Item.aspx");
        }

        [Fact]
        public void ManagerSeesAKindWhoseParentHeMayNotManage()
        {
            string parent = Name("P"), child = Name("C"), code = NextTopCode();
            // The parent is managed only by bob, and the child only by admin.
            Site.Sql("INSERT INTO renlatia_lorekind (parentid, code, name, rulemanage) VALUES (0, '" + code + "', '" + parent + "', 'bob')");
            Site.Sql("INSERT INTO renlatia_lorekind (parentid, code, name, rulemanage) SELECT id, '" + code + "0001', '" + child + "', 'admin' FROM renlatia_lorekind WHERE code = '" + code + "'");
            Assert.Contains(">" + child + "</a>", new Site().SignIn().GetText(Adm));
        }

        [Fact]
        public void LoreOpensTheListOfLatestUnreadItemsSentToTheUser()
        {
            var site = new Site().SignIn();
            string key = Name("I");
            // Of the four items, only the new one should be listed: the read one is already read
            // by admin, the old one is two months old, and the other one is sent to bob.
            Site.Sql("INSERT INTO renlatia_lore (kind, subject, recipients, ruleread, sendtime) VALUES ('0001', '" + key + "new', '0001', NULL, now() - interval '1 day'), ('0001', '" + key + "read', 'admin', ',admin,', now() - interval '1 day'), ('0001', '" + key + "old', 'admin', NULL, now() - interval '2 month'), ('0001', '" + key + "other', 'bob', NULL, now() - interval '1 day')");
            var r = site.Get("/App/OA/Lore/Lore.aspx");
            // Lore.aspx redirects, and the page it redirects to holds the list.
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            string page = site.GetText(r.Headers.Location.OriginalString);
            string id = Site.Sql("SELECT id FROM renlatia_lore WHERE subject = '" + key + "new'");
            Assert.Contains("href=\"View.aspx?id=" + id + "\">" + key + "new</a>", page);
            // The key occurs once on the page, so none of the other three items appears.
            Assert.Single(Regex.Matches(page, key));
        }
    }
}
