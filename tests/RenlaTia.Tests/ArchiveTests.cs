/*
 * End-to-end tests drive the archive pages over HTTP through the Site helper and check the rows
 * directly with Site.Sql. Each test signs in, then creates its own archive kinds or templates with
 * random codes or names so that runs do not collide. The tests then exercise WebForms postbacks,
 * page methods, the upload handler and the file handler. PostFile and Select copy state out of a
 * page fetched earlier, so every postback must be given the page returned by the step before it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace RenlaTia.Tests
{
    /// <summary>Archive (~/App/OA/Archive): templates, documents, the archive list, upload and download.</summary>
    public class ArchiveTests
    {
        /// <summary>
        /// Base path for every request in this class; page and handler names are appended to it.
        /// </summary>
        const string Dir = "/App/OA/Archive/";

        /// <summary>A new top-level archive kind; returns its code.</summary>
        static string NewKind(string name, string read, string write)
        {
            // The code is "A" plus seven hex characters of a new GUID, eight characters in all, so
            // each test gets a fresh kind without any clean-up.
            string code = "A" + Guid.NewGuid().ToString("N").Substring(0, 7);
            // Read and write rules are stored as given and manage is fixed to admin; tests below
            // pass an empty rule to make a kind the user cannot read or cannot write.
            Site.Sql("INSERT INTO renlatia_archivekind (code, name, ruleread, rulewrite, rulemanage) VALUES ('" + code + "', '" + name + "', '" + read + "', '" + write + "', 'admin')");
            return code;
        }

        /// <summary>Posts a page back as multipart, with its hidden fields, the fields and one file.</summary>
        static HttpResponseMessage PostFile(Site site, string path, string page, Dictionary<string, string> fields, string fileField, string fileName, byte[] bytes, string type)
        {
            var form = new MultipartFormDataContent();
            // Copies the page's hidden inputs, such as view state, matched only in the attribute
            // order name, id, value, and HTML-decodes their values; a hidden field the caller also
            // supplies is skipped so the caller's value is sent once.
            foreach (Match m in Regex.Matches(page, "<input type=\"hidden\" name=\"([^\"]+)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                if (!fields.ContainsKey(m.Groups[1].Value)) form.Add(new StringContent(WebUtility.HtmlDecode(m.Groups[2].Value)), m.Groups[1].Value);
            // Caller fields such as a button name decide which server event fires on the postback.
            foreach (var f in fields) form.Add(new StringContent(f.Value), f.Key);
            var file = new ByteArrayContent(bytes);
            // The declared type matters because the server stores it, as the imagetype checks
            // below show.
            file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(type);
            form.Add(file, fileField, fileName);
            // .Result blocks until the reply arrives; all the tests here are synchronous.
            return site.Http.PostAsync(path, form).Result;
        }

        /// <summary>
        /// Posts straight to the upload handler with an empty page, so no hidden fields are copied;
        /// the text is sent UTF-8 encoded with the chosen kind.
        /// </summary>
        static string Upload(Site site, string kind, string name, string text, string type = "text/plain")
        {
            var r = PostFile(site, Dir + "Upload.ashx", "", new Dictionary<string, string> { ["kind"] = kind }, "file", name, Encoding.UTF8.GetBytes(text), type);
            // The new record id is read from the JSON reply with a regex; if the reply has no
            // numeric id, an empty string is returned.
            return Regex.Match(r.Content.ReadAsStringAsync().Result, "\"id\":\"(\\d+)\"").Groups[1].Value;
        }

        /// <summary>
        /// Selects a tree node by its shown text and returns the page that comes back.
        /// </summary>
        static string Select(Site site, string path, string page, string name)
        {
            // The node's id path sits in the javascript link just before the text; &#39; is the
            // encoded quote that closes that argument. The name goes into the regex unescaped, so
            // callers pass plain letters and digits.
            string node = Regex.Match(page, "sel\\|([0-9_]+)&#39;\\)\">" + name + "<").Groups[1].Value;
            // A TreeView1 postback with argument "sel|" plus the path is what a click on the node
            // sends.
            return site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = "TreeView1", ["__EVENTARGUMENT"] = "sel|" + node }).Content.ReadAsStringAsync().Result;
        }

        [Fact]
        public void TemplatesAreAddedWithImageEditedClearedAndDeleted()
        {
            var site = new Site().SignIn();
            string path = Dir + "Template.aspx", name = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Pressing New opens an empty insert form.
            string page = site.PostBack(path, site.GetText(path), new Dictionary<string, string> { ["__EVENTTARGET"] = "FormView1$NewButton" }).Content.ReadAsStringAsync().Result;
            // The insert form prefills order number 999 and a checked censor box.
            Assert.Contains("value=\"999\" name=\"FormView1$OrderNoTextBox\"", page);
            Assert.Matches("name=\"FormView1\\$cbx_Censor\" checked=\"checked\"", page);

            // Inserts with order 1, censor on and a three-byte PNG.
            var r = PostFile(site, path, page, new Dictionary<string, string> { ["FormView1$NameTextBox"] = name, ["FormView1$OrderNoTextBox"] = "1", ["FormView1$cbx_Censor"] = "on", ["FormView1$InsertButton"] = "x" },
                "FormView1$fupImage", "a.png", new byte[] { 1, 2, 3 }, "image/png");
            page = r.Content.ReadAsStringAsync().Result;
            Assert.Contains("alert('成功：当前模板增加成功！')", page);
            // The new template hangs under the template with code 0001. Its url holds the file
            // name, target the extension, imagetype the content type and image the bytes, three in
            // length.
            Assert.Equal("0001|a.png|png|image/png|3", Site.Sql("SELECT p.code || '|' || t.url || '|' || t.target || '|' || t.imagetype || '|' || length(t.image) FROM renlatia_template t JOIN renlatia_template p ON p.id = t.parentid WHERE t.name = '" + name + "'"));

            // Selecting a template with an image sends the image alone as its download.
            string node = Regex.Match(page, "sel\\|([0-9_]+)&#39;\\)\">" + name + "<").Groups[1].Value;
            // The node id is read from the page just returned, then the node is selected.
            r = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = "TreeView1", ["__EVENTARGUMENT"] = "sel|" + node });
            // The download name is the template name plus the stored extension, a.png giving name
            // + ".png".
            Assert.Equal(name + ".png", r.Content.Headers.ContentDisposition.FileName);
            Assert.Equal(new byte[] { 1, 2, 3 }, r.Content.ReadAsByteArrayAsync().Result);

            // Without its image data it opens in the form instead.
            Site.Sql("UPDATE renlatia_template SET image = NULL WHERE name = '" + name + "'");
            // With image NULL, selecting the template renders the form, which the edit steps below
            // need.
            page = Select(site, path, page, name);
            // The image is put back so that the row again has image data when the form is saved.
            Site.Sql("UPDATE renlatia_template SET image = '\\x0102' WHERE name = '" + name + "'");

            // Saving it with a new file answers with the page and its alert, not with the file of the template selected again.
            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = "FormView1$EditButton" }).Content.ReadAsStringAsync().Result;
            r = PostFile(site, path, page, new Dictionary<string, string> { ["FormView1$NameTextBox"] = name, ["FormView1$OrderNoTextBox"] = "1", ["FormView1$UpdateButton"] = "x" },
                "FormView1$fupImage", "b.txt", new byte[] { 4, 5, 6, 7 }, "text/plain");
            page = r.Content.ReadAsStringAsync().Result;
            Assert.Contains("alert('成功：当前模板修改成功！')", page);
            // The update replaces all four image columns from the new file: b.txt, txt, text/plain
            // and four bytes.
            Assert.Equal("b.txt|txt|text/plain|4", Site.Sql("SELECT url || '|' || target || '|' || imagetype || '|' || length(image) FROM renlatia_template WHERE name = '" + name + "'"));

            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = "FormView1$EditButton" }).Content.ReadAsStringAsync().Result;
            // A plain postback with no file: the name is changed, the order set to 2, the censor
            // box left out so it posts as unchecked, and cbxImageEmpty set to clear the image.
            page = site.PostBack(path, page, new Dictionary<string, string> { ["FormView1$NameTextBox"] = name + "b", ["FormView1$OrderNoTextBox"] = "2", ["FormView1$cbxImageEmpty"] = "on", ["FormView1$UpdateButton"] = "x" }).Content.ReadAsStringAsync().Result;
            Assert.Contains("alert('成功：当前模板修改成功！')", page);
            // Expects order 2, censor false, and url, imagetype and image all NULL.
            Assert.Equal("2|false|true", Site.Sql("SELECT orderno || '|' || censor || '|' || (url IS NULL AND imagetype IS NULL AND image IS NULL) FROM renlatia_template WHERE name = '" + name + "b'"));

            // The renamed template has no image now, so selecting it opens the form, where Delete
            // can be pressed.
            page = Select(site, path, page, name + "b");
            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = "FormView1$DeleteButton" }).Content.ReadAsStringAsync().Result;
            Assert.Contains("alert('成功：当前模板删除成功！')", page);
            Assert.Equal("0", Site.Sql("SELECT count(*) FROM renlatia_template WHERE name = '" + name + "b'"));
            // The delete is logged exactly once, under the new name.
            Assert.Equal("1", Site.Sql("SELECT count(*) FROM system_log WHERE message = '删除模板“" + name + "b”成功'"));
        }

        [Fact]
        public void DocumentIsSavedLoadedWithTheLockAndUnlocked()
        {
            var site = new Site().SignIn();
            string kind = NewKind("D", "admin", "admin");
            // The Kind query parameter preselects that kind in the form.
            Assert.Contains("value=\"" + kind + "\"", site.GetText(Dir + "Post.aspx?Kind=" + kind));
            // save with an empty id inserts a row and returns its id.
            string id = site.Method(Dir + "Post.aspx", "save", new { id = "", subject = "S1", kind, body = "b\"1" });
            // Saving an existing id answers -1; the bodies hold a quote to test escaping.
            Assert.Equal("-1", site.Method(Dir + "Post.aspx", "save", new { id, subject = "S2", kind, body = "b\"2" }));
            // load returns subject, body and kind as JSON, with the quote in the body escaped.
            Assert.Equal("{\"subject\":\"S2\",\"body\":\"b\\\"2\",\"kind\":\"" + kind + "\"}", site.Method(Dir + "Post.aspx", "load", new { id }));
            // After the second save the row is locked, with censor true. bodysize 3 is the length
            // of b"2, and the addresser text is the admin's display name.
            Assert.Equal("true|xls|3|管理员", Site.Sql("SELECT censor || '|' || team || '|' || bodysize || '|' || addressertext FROM renlatia_archive WHERE id = " + id));
            // unlock also answers -1 and clears censor. A bare boolean comes back as f, while one
            // concatenated to text reads true or false.
            Assert.Equal("-1", site.Method(Dir + "Post.aspx", "unlock", new { id }));
            Assert.Equal("f", Site.Sql("SELECT censor FROM renlatia_archive WHERE id = " + id));
        }

        [Fact]
        public void DocumentIsSavedAndLoadedOnlyByThoseWithRightsOnIt()
        {
            Site.AddUser("archivebob");
            Site.AddUser("archivecarl");
            // The kind lets admin and the second user read, and only admin write.
            string kind = NewKind("R", "admin,archivecarl", "admin");
            string id = new Site().SignIn().Method(Dir + "Post.aspx", "save", new { id = "", subject = "S", kind, body = "b" });
            var bob = new Site().SignIn("archivebob", "pass123");
            // A user with no rights gets 0 from save, and the row stays unchanged, as checked
            // below.
            Assert.Equal("0", bob.Method(Dir + "Post.aspx", "save", new { id, subject = "X", kind, body = "x" }));
            // load gives a user without read rights no subject.
            Assert.DoesNotContain("\"subject\"", bob.Method(Dir + "Post.aspx", "load", new { id }));
            // After only the inserting save, censor is false, unlike the locked row in the test
            // above.
            Assert.Equal("S|b|admin|false", Site.Sql("SELECT subject || '|' || body || '|' || addresser || '|' || censor FROM renlatia_archive WHERE id = " + id));
            // One whom the kind lets read it loads it.
            Assert.Contains("\"subject\":\"S\"", new Site().SignIn("archivecarl", "pass123").Method(Dir + "Post.aspx", "load", new { id }));
        }

        [Fact]
        public void ArchiveListsCopiesAndDeletesFilesOfAKind()
        {
            var site = new Site().SignIn();
            // The kind gets a random name because Select finds its tree node by that text; the
            // other kind only receives the copy.
            string kind = NewKind("K" + Guid.NewGuid().ToString("N").Substring(0, 6), "admin", "admin"), other = NewKind("O", "admin", "admin");
            string name = Site.Sql("SELECT name FROM renlatia_archivekind WHERE code = '" + kind + "'");
            Upload(site, kind, "a.txt", "aaa");
            Upload(site, kind, "b.txt", "bb");

            string path = Dir + "View.aspx", page = Select(site, path, site.GetText(path), name);
            Assert.Contains("当前文件夹共2个文档", page);
            Assert.Contains("id=\"tbxFile\" readOnly=\"true\"", page);   // the upload panel of a writable kind
            // The page-size dropdown's control id depends on the pager row, so it is read from the
            // page.
            string size = Regex.Match(page, "GridView1\\$ctl\\d+\\$ddlPageSize").Value;
            // Changing the dropdown posts back with it as the event target; the size 10 must come
            // back selected.
            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = size, [size] = "10" }).Content.ReadAsStringAsync().Result;
            Assert.Contains("selected=\"selected\" value=\"10\"", page);

            // Choosing a kind in ddlCopy copies the checked rows. Row ctl02 is the first data row,
            // and the SQL check shows that this row holds b.txt.
            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = "ddlCopy", ["ddlCopy"] = other, ["GridView1$ctl02$cbxCheck"] = "on" }).Content.ReadAsStringAsync().Result;
            Assert.Contains("alert('成功：当前选中的文件复制成功", page);
            Assert.Equal("b.txt", Site.Sql("SELECT file0name FROM renlatia_archive WHERE kind = '" + other + "'"));

            // Delete$0 removes grid row 0, b.txt again, leaving a.txt and a count of one.
            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = "GridView1", ["__EVENTARGUMENT"] = "Delete$0" }).Content.ReadAsStringAsync().Result;
            Assert.Contains("当前文件夹共1个文档", page);
            Assert.Equal("a.txt", Site.Sql("SELECT file0name FROM renlatia_archive WHERE kind = '" + kind + "'"));
        }

        [Fact]
        public void PageMethodsListKindsAndFilesTheUserMayReadAndCopyFiles()
        {
            var site = new Site().SignIn();
            // The first kind is readable only, the second names another user only, and the third
            // is writable only.
            string kind = NewKind("M", "admin", ""), hidden = NewKind("H", "bob", "bob"), target = NewKind("W", "", "admin");
            // 1536 bytes, which getList shows as 1.5KB.
            string id = Upload(site, kind, "m.txt", new string('x', 1536));
            string hid = Upload(site, hidden, "h.txt", "h");

            string kinds = site.Method(Dir + "View.aspx", "getKind");
            // Names carry a leading ideographic space, total counts the kind's files, and write is
            // "1" only when the user may write.
            Assert.Contains("{\"code\":\"" + kind + "\",\"name\":\"　M\",\"total\":\"1\",\"write\":\"\"}", kinds);
            Assert.Contains("{\"code\":\"" + target + "\",\"name\":\"　W\",\"total\":\"0\",\"write\":\"1\"}", kinds);
            Assert.DoesNotContain(hidden, kinds);

            // An empty kind searches all kinds, and the search text matches part of a file name.
            string list = site.Method(Dir + "View.aspx", "getList", new { kind = "", search = "m.tx" });
            Assert.Contains("{\"id\":\"" + id + "\",\"fid\":\"0\",\"fileName\":\"m.txt\",\"fileSize\":\"1.5KB\",\"addresserText\":\"管理员\"", list);
            // A kind the user may not read yields an empty data array with an empty error.
            Assert.Equal("{\"data\":[],\"error\":\"\"}", site.Method(Dir + "View.aspx", "getList", new { kind = hidden, search = "" }));

            // Nothing is copied from a kind the user may not read, nor into one he may not write.
            Assert.Equal("0", site.Method(Dir + "View.aspx", "setAttach", new { kind = target, srcId = hid }));
            // Copying into a kind the user may read but not write answers 0.
            Assert.Equal("0", site.Method(Dir + "View.aspx", "setAttach", new { kind, srcId = id }));
            // srcId is a comma list; the non-numeric entry after the id does not stop the copy,
            // and 1 is returned.
            Assert.Equal("1", site.Method(Dir + "View.aspx", "setAttach", new { kind = target, srcId = id + ", x" }));
            // The copy keeps the name and size and is not locked.
            Assert.Equal("m.txt|1536|false", Site.Sql("SELECT file0name || '|' || file0size || '|' || censor FROM renlatia_archive WHERE kind = '" + target + "'"));
        }

        [Fact]
        public void UploadedFileIsDownloadedByThoseWhoMayReadIt()
        {
            var site = new Site().SignIn();
            string kind = NewKind("U", "admin", "admin");
            string id = Upload(site, kind, "u.txt", "hello");
            var r = site.Get(Dir + "File.ashx?id=" + id);
            // A non-image is sent as a download with this upper-case media type.
            Assert.Equal("APPLICATION/OCTET-STREAM", r.Content.Headers.ContentType.MediaType);
            Assert.Equal("hello", r.Content.ReadAsStringAsync().Result);
            // One download adds one to viewamount, and ruleread is stored wrapped in commas,
            // though the kind was made with plain admin.
            Assert.Equal("1|,admin,", Site.Sql("SELECT viewamount || '|' || ruleread FROM renlatia_archive WHERE id = " + id));

            // An image opens in place unless it is asked for as a download.
            string img = Upload(site, kind, "p.png", "png", "image/png");
            // An image is served with its own content type.
            Assert.Equal("image/png", site.Get(Dir + "File.ashx?id=" + img).Content.Headers.ContentType.MediaType);
            // down=1 forces the download type even for an image.
            Assert.Equal("APPLICATION/OCTET-STREAM", site.Get(Dir + "File.ashx?id=" + img + "&down=1").Content.Headers.ContentType.MediaType);

            Site.AddUser("archivebob");
            // A user without read rights gets an empty body.
            Assert.Equal("", new Site().SignIn("archivebob", "pass123").Get(Dir + "File.ashx?id=" + id).Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void DocumentWithAQuoteInItsSubjectLoads()
        {
            var site = new Site().SignIn();
            // No kind row is made for Q here; the test only checks that load escapes the quote in
            // the subject.
            string id = site.Method(Dir + "Post.aspx", "save", new { id = "", subject = "a\"b", kind = "Q", body = "" });
            Assert.Equal("{\"subject\":\"a\\\"b\",\"body\":\"\",\"kind\":\"Q\"}", site.Method(Dir + "Post.aspx", "load", new { id }));
        }
    }
}
