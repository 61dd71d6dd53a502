/*
 * End-to-end tests cover the file cabinet and news pages over HTTP through the Site helper and
 * check rows through Site.Sql. Folders, files and news items are inserted directly with SQL
 * helpers using random codes, so each test builds its own data. The cabinet tests repeat the
 * archive steps: tree selection, copying and deleting by postback, the page methods, and download
 * rights. The news tests check list order, read and list rules, age limits and image resizing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace RenlaTia.Tests
{
    /// <summary>File cabinet (~/App/OA/Files) and news (~/App/OA/News).</summary>
    public class FilesTests
    {
        const string Dir = "/App/OA/Files/";

        /// <summary>A new folder in a manage group of its own; returns its code.</summary>
        static string NewFolder(string name, string read, string write)
        {
            // The manage rule "g" + code and its text "G" + code give each folder its own manage
            // group, which the tree shows as the folder's parent node.
            string code = "F" + Guid.NewGuid().ToString("N").Substring(0, 7);
            Site.Sql("INSERT INTO renlatia_filekind (code, name, ruleread, rulewrite, rulemanage, rulemanagetext) VALUES ('" + code + "', '" + name + "', '" + read + "', '" + write + "', 'g" + code + "', 'G" + code + "')");
            return code;
        }

        /// <summary>
        /// Stores the text as UTF-8 bytes owned by admin; file0size is text.Length, which equals
        /// the byte count only for ASCII text. The first line of the result is the returned id.
        /// </summary>
        static string NewFile(string kind, string name, string text) =>
            Site.Sql("INSERT INTO renlatia_file (kind, addresser, addressertext, file0, file0name, file0type, file0size) VALUES ('" + kind + "', 'admin', '管理员', convert_to('" + text + "', 'UTF8'), '" + name + "', 'text/plain', " + text.Length + ") RETURNING id").Split('\n')[0];

        [Fact]
        public void CabinetListsCopiesAndDeletesFilesOfAFolder()
        {
            var site = new Site().SignIn();
            // Files.aspx answers with a redirect, and the Location header is compared exactly as
            // it was sent.
            Assert.Equal("/App/OA/Files/View.aspx", site.Get(Dir + "Files.aspx").Headers.Location.OriginalString);
            string name = "N" + Guid.NewGuid().ToString("N").Substring(0, 6), kind = NewFolder(name, "admin", "admin"), other = NewFolder("O", "admin", "admin");
            NewFile(kind, "a.txt", "aaa");
            NewFile(kind, "b.txt", "bb");

            // The folder sits under its manage group, populated when the group node opens.
            string path = Dir + "View.aspx", page = site.GetText(path);
            // The group label G plus the code must appear before the folder's link in the tree.
            Assert.Matches(">G" + kind + "</span>[\\s\\S]*?sel\\|[0-9_]+&#39;\\)\">" + name + "<", page);
            string node = Regex.Match(page, "sel\\|([0-9_]+)&#39;\\)\">" + name + "<").Groups[1].Value;
            // Selecting the folder node by postback lists its files and shows the upload panel.
            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = "TreeView1", ["__EVENTARGUMENT"] = "sel|" + node }).Content.ReadAsStringAsync().Result;
            Assert.Contains("当前文件夹共2个文档", page);
            Assert.Contains("id=\"tbxFile\" readOnly=\"true\"", page);

            // As in the archive grid, row ctl02 holds b.txt.
            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = "ddlCopy", ["ddlCopy"] = other, ["GridView1$ctl02$cbxCheck"] = "on" }).Content.ReadAsStringAsync().Result;
            Assert.Contains("alert('成功：当前选中的文件复制成功，请到相关文件夹中查看！')", page);
            Assert.Equal("b.txt", Site.Sql("SELECT file0name FROM renlatia_file WHERE kind = '" + other + "'"));

            // Deleting row 0 removes b.txt, leaving a.txt.
            page = site.PostBack(path, page, new Dictionary<string, string> { ["__EVENTTARGET"] = "GridView1", ["__EVENTARGUMENT"] = "Delete$0" }).Content.ReadAsStringAsync().Result;
            Assert.Contains("当前文件夹共1个文档", page);
            Assert.Equal("a.txt", Site.Sql("SELECT file0name FROM renlatia_file WHERE kind = '" + kind + "'"));
        }

        [Fact]
        public void PageMethodsListFoldersAndFilesAndCopyOnlyIntoWritableFolders()
        {
            var site = new Site().SignIn();
            // The first folder is readable only, the second names another user only, and the third
            // is writable only.
            string kind = NewFolder("R", "admin", ""), hidden = NewFolder("H", "bob", "bob"), target = NewFolder("W", "", "admin");
            // 2048 bytes, which getList shows as 2KB.
            string id = NewFile(kind, "r.txt", new string('x', 2048)), hid = NewFile(hidden, "h.txt", "h");

            string kinds = site.Method(Dir + "View.aspx", "getKind");
            // Folder entries also carry the manage group text.
            Assert.Contains("{\"code\":\"" + kind + "\",\"name\":\"　R\",\"ruleManageText\":\"G" + kind + "\",\"total\":\"1\",\"write\":\"\"}", kinds);
            Assert.Contains("\"code\":\"" + target + "\",\"name\":\"　W\",\"ruleManageText\":\"G" + target + "\",\"total\":\"0\",\"write\":\"1\"}", kinds);
            Assert.DoesNotContain(hidden, kinds);

            Assert.Contains("{\"id\":\"" + id + "\",\"fid\":\"0\",\"fileName\":\"r.txt\",\"fileSize\":\"2KB\",\"addresserText\":\"管理员\"", site.Method(Dir + "View.aspx", "getList", new { kind = "", search = "r.tx" }));
            Assert.Equal("{\"data\":[],\"error\":\"\"}", site.Method(Dir + "View.aspx", "getList", new { kind = hidden, search = "" }));

            Assert.Equal("0", site.Method(Dir + "View.aspx", "setAttach", new { kind, srcId = id }));
            // Of the id, x and the unreadable folder's file, only the first is copied; the
            // single-row result below proves nothing else arrived.
            Assert.Equal("1", site.Method(Dir + "View.aspx", "setAttach", new { kind = target, srcId = id + ",x," + hid }));
            Assert.Equal("r.txt|管理员", Site.Sql("SELECT file0name || '|' || addressertext FROM renlatia_file WHERE kind = '" + target + "'"));
        }

        [Fact]
        public void FileIsDownloadedByThoseWhoMayReadIt()
        {
            var site = new Site().SignIn();
            string id = NewFile(NewFolder("D", "admin", "admin"), "d.txt", "hello");
            var r = site.Get(Dir + "File.ashx?id=" + id);
            Assert.Equal("APPLICATION/OCTET-STREAM", r.Content.Headers.ContentType.MediaType);
            // The file name may come quoted, so the quotes are trimmed.
            Assert.Equal("d.txt", r.Content.Headers.ContentDisposition.FileName.Trim('"'));
            Assert.Equal("hello", r.Content.ReadAsStringAsync().Result);
            // One download adds one to viewamount, and ruleread is stored wrapped in commas.
            Assert.Equal("1|,admin,", Site.Sql("SELECT viewamount || '|' || ruleread FROM renlatia_file WHERE id = " + id));

            Site.AddUser("filesbob");
            // A user without read rights gets an empty body.
            Assert.Equal("", new Site().SignIn("filesbob", "pass123").Get(Dir + "File.ashx?id=" + id).Content.ReadAsStringAsync().Result);
        }

        // An 8x4 red PNG.
        const string Png = "iVBORw0KGgoAAAANSUhEUgAAAAgAAAAECAIAAAA8r+mnAAAAEklEQVR4nGP4z8CAFWEXJUsCAFpeH+EeQoQoAAAAAElFTkSuQmCC";

        /// <summary>
        /// The image bytes come from decoding Png as base64; ruleread is added to the insert only
        /// when extra is not empty.
        /// </summary>
        static string NewNews(string kind, string subject, string extra = "") =>
            Site.Sql("INSERT INTO renlatia_news (kind, subject, addressertext, file0, file0type" + (extra == "" ? "" : ", ruleread") + ") VALUES ('" + kind + "', '" + subject + "', 'A', decode('" + Png + "', 'base64'), 'image/png'" + (extra == "" ? "" : ", '" + extra + "'") + ") RETURNING id").Split('\n')[0];

        [Fact]
        public void NewsListIsNewestFirstSinceTheTimestampAndOnlyWhatTheUserMayRead()
        {
            var site = new Site().SignIn();
            // A news kind whose read rule names only another user.
            string closed = "K" + Guid.NewGuid().ToString("N").Substring(0, 7);
            Site.Sql("INSERT INTO renlatia_newskind (code, name, ruleread) VALUES ('" + closed + "', 'K', 'bob')");
            string s = Guid.NewGuid().ToString("N").Substring(0, 8);
            string first = NewNews("0001", s + "1"), second = NewNews("0001", s + "2");
            NewNews(closed, s + "3");
            // An item-level ruleread of ,admin, still keeps the item out of the list, as asserted
            // below.
            NewNews("0001", s + "4", ",admin,");

            // An empty timestamp requests the list from the start.
            string list = site.Method("/App/OA/News/News.aspx", "getList", new { timestamp = "" });
            // second comes directly before first, so the list is newest first, with a short
            // month-day send time.
            Assert.Matches("\"Id\":\"" + second + "\",\"Subject\":\"" + s + "2\",\"AddresserText\":\"A\",\"SendTime\":\"\\d\\d-\\d\\d\",\"timestamp\":\"[^\"]+\"},\\{\"Id\":\"" + first + "\"", list);
            Assert.DoesNotContain(s + "3", list);
            Assert.DoesNotContain(s + "4", list);
            // A timestamp a year ahead returns an empty list.
            Assert.Equal("{\"data\":[],\"error\":\"\"}", site.Method("/App/OA/News/News.aspx", "getList", new { timestamp = DateTime.Now.AddYears(1).ToString("yyyy-MM-dd HH:mm:ss") }));

            // fid=0 picks file0; with no width, the stored bytes come back unchanged.
            var img = site.Get("/App/OA/News/Img.ashx?id=" + first + "&fid=0");
            Assert.Equal(Convert.FromBase64String(Png), img.Content.ReadAsByteArrayAsync().Result);
            // width=4 scales the 8-by-4 image to 4 by 2, keeping the aspect ratio.
            byte[] small = site.Get("/App/OA/News/Img.ashx?id=" + first + "&fid=0&width=4").Content.ReadAsByteArrayAsync().Result;
            Assert.Equal(new byte[] { 0, 0, 0, 4, 0, 0, 0, 2 }, small[16..24]);   // PNG width and height
        }

        [Fact]
        public void NewsItemListsWhatGetListLists()
        {
            var site = new Site().SignIn();
            string closed = "K" + Guid.NewGuid().ToString("N").Substring(0, 7), s = Guid.NewGuid().ToString("N").Substring(0, 8);
            Site.Sql("INSERT INTO renlatia_newskind (code, name, ruleread) VALUES ('" + closed + "', 'K', 'bob')");
            NewNews("0001", s + "1");
            NewNews(closed, s + "2");
            NewNews("0001", s + "3", ",admin,");
            // rulelist ,admin, also keeps the item off NewsItem.
            Site.Sql("UPDATE renlatia_news SET rulelist = ',admin,' WHERE id = " + NewNews("0001", s + "4"));
            // Three months is past the age limit noted here.
            Site.Sql("UPDATE renlatia_news SET sendtime = now() - interval '3 months' WHERE id = " + NewNews("0001", s + "5"));   // DesktopNews: 2 months

            string item = site.GetText("/App/OA/News/NewsItem.aspx");
            Assert.Contains(">" + s + "1<", item);
            // One regex rules out suffixes 2 to 5 together.
            Assert.DoesNotMatch(s + "[2-5]", item);
        }
    }
}
