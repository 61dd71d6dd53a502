/*
 * Drives the mail pages of a running site over HTTP and checks what they do in both the returned
 * markup and the database. Each test seeds rows with raw SQL through NewMail or WithFile, tagging
 * subjects or usernames with Unique so keyword and LIKE filters see only that test's rows. It then
 * signs in, fetches a page, and sends WebForms postbacks, page-method calls or uploads. Results
 * are checked against the response text, JSON or follow-up SQL. A postback is built from the page
 * text returned by the previous request, so the order of requests inside a test matters.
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
    /// <summary>~/App/OA/Mail: write, receive, read, file away, drafts, settings and administration of internal mail.</summary>
    public class MailTests
    {
        /// <summary>
        /// Base path for every mail page; Call and Upload prepend it, other callers concatenate it
        /// themselves.
        /// </summary>
        const string P = "/App/OA/Mail/";
        /// <summary>
        /// Attachment bytes used both for uploads and for seeded file columns; downloads are
        /// compared byte for byte against this array, and its Length is stored as the file size.
        /// </summary>
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAACCAIAAADwyuo0AAAAEElEQVR4nGP4z8AARwzIHABvqgf5gNwAKAAAAABJRU5ErkJggg==");

        /// <summary>
        /// Twelve hex characters of a fresh GUID, so subjects and usernames from different runs do
        /// not collide and keyword searches match only rows this test created.
        /// </summary>
        static string Unique() => "mail" + Guid.NewGuid().ToString("N").Substring(0, 12);

        /// <summary>
        /// A range running from yesterday to tomorrow, so mails stamped with the current time fall
        /// inside it; this shape is the argument object the getList page methods receive.
        /// </summary>
        static object Dates(string search) => new { date1 = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), date2 = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"), search };

        /// <summary>
        /// Invokes a named page method on a mail page and parses the JSON reply; callers usually
        /// read its "data" property.
        /// </summary>
        static JsonElement Call(Site site, string page, string method, object args) => JsonDocument.Parse(site.Method(P + page, method, args)).RootElement;

        /// <summary>A sent mail (or with censor false a draft), returning its id.</summary>
        static string NewMail(string subject, string recipients = "admin", string addresser = "bob", bool censor = true, string extra = "", string values = "") =>
            Site.Sql("WITH r AS (INSERT INTO renlatia_mail (censor, subject, body, recipients, recipientstext, addresser, addressertext" + extra + ") VALUES (" + censor + ", '" + subject + "', 'b', '" + recipients + "', 'R', '" + addresser + "', 'Tbob'" + values + ") RETURNING id) SELECT id FROM r");

        /// <summary>
        /// Fills attachment slot 0, which File.ashx, Img.ashx and the JSON lists address as fid 0;
        /// SQL decode turns the base64 text back into bytes before storing.
        /// </summary>
        static string WithFile(string subject, string recipients = "admin") =>
            NewMail(subject, recipients, extra: ", file0, file0name, file0type, file0size", values: ", decode('" + Convert.ToBase64String(Png) + "', 'base64'), 'a.png', 'image/png', " + Png.Length);

        /// <summary>
        /// Posts a postback built from an earlier page and returns the reply body, which becomes
        /// the page for the next postback.
        /// </summary>
        static string Post(Site site, string path, string page, Dictionary<string, string> fields)
        {
            var r = site.PostBack(path, page, fields);
            string text = r.Content.ReadAsStringAsync().Result;
            // Passing the body as the message makes a failing status show the server's reply.
            Assert.True(r.StatusCode == HttpStatusCode.OK, text);
            return text;
        }

        /// <summary>
        /// Collects the row checkbox names in grid order; a test selects rows by posting chosen
        /// names with "on", where index 0 is the first row shown.
        /// </summary>
        static string[] Checks(string page) => Regex.Matches(page, "name=\"(GridView1\\$ctl\\d+\\$cbxCheck)\"").Select(m => m.Groups[1].Value).ToArray();

        /// <summary>
        /// Sends a multipart upload with an "id" field that is empty for a new mail or names an
        /// existing one; the JSON reply carries a "data" array of stored files and, on refusal, an
        /// "error" text.
        /// </summary>
        static JsonElement Upload(Site site, string id, string name, byte[] data)
        {
            var form = new MultipartFormDataContent { { new StringContent(id), "id" } };
            var file = new ByteArrayContent(data);
            // The part is always labelled image/png, whatever file name is given.
            file.Headers.ContentType = new MediaTypeHeaderValue("image/png");
            form.Add(file, "file", name);
            var r = site.Http.PostAsync(P + "Upload.ashx", form).Result;
            string text = r.Content.ReadAsStringAsync().Result;
            Assert.True(r.StatusCode == HttpStatusCode.OK, text);
            return JsonDocument.Parse(text).RootElement;
        }

        [Fact]
        public void WriteAndSendAMailWithAnAttachmentToTwoAndKeepADraft()
        {
            Site.AddUser("mailbob");
            var site = new Site().SignIn();
            string subject = Unique(), page = site.GetText(P + "Post.aspx");
            // Uploading without an id yields a new mail id; posting it in hdf_Id makes the send
            // complete that row, so the SQL below can look it up by id.
            string id = Upload(site, "", "a.png", Png).GetProperty("data")[0].GetProperty("id").GetString();
            string sent = Post(site, P + "Post.aspx", page, new Dictionary<string, string> { ["hdf_Id"] = id, ["hdf_Recipients"] = "admin,mailbob", ["tbx_RecipientsText"] = "管理员,Tmailbob", ["tbx_Subject"] = subject, ["tbx_Body"] = "a<b", ["btn_Send"] = "发送" });
            Assert.Contains("alert('成功：邮件已发送！')", sent);
            // The expected row shows the body stored HTML-encoded ("a<b" becomes "a&lt;b") and the
            // sender taken from the signed-in account, not from the form.
            Assert.Equal("true|admin,mailbob|admin|管理员|a&lt;b|a.png", Site.Sql("SELECT censor || '|' || recipients || '|' || addresser || '|' || addressertext || '|' || body || '|' || file0name FROM renlatia_mail WHERE id = " + id));
            // A second session signed in as the recipient must find the subject through its own
            // inbox list.
            Assert.Contains(subject, Call(new Site().SignIn("mailbob", "pass123"), "Receive.aspx", "getList", Dates(subject)).GetProperty("data").GetRawText());

            // The draft button stores the row with censor false, which the query returns as "f".
            Post(site, P + "Post.aspx", page, new Dictionary<string, string> { ["tbx_Subject"] = subject + "d", ["tbx_Body"] = "x", ["btn_Draft"] = "存草稿" });
            Assert.Equal("f", Site.Sql("SELECT censor FROM renlatia_mail WHERE addresser = 'admin' AND subject = '" + subject + "d'"));
            // Opening Post.aspx with reply query values prefixes the subject with the reply
            // marker.
            Assert.Contains("value=\"回复：" + subject + "\"", site.GetText(P + "Post.aspx?recipients=bob&recipientstext=Tbob&subject=" + subject));
        }

        [Fact]
        public void ASecondMailWrittenOnThePageIsANewMailAndOnlyAWrittenMailIsAnnounced()
        {
            var site = new Site().SignIn();
            string subject = Unique();
            var mail = new Dictionary<string, string> { ["hdf_Recipients"] = "admin", ["tbx_RecipientsText"] = "管理员", ["tbx_Subject"] = subject, ["tbx_Body"] = "x", ["btn_Send"] = "发送" };
            // The page returned by the first send is reused, so the second send starts from a page
            // that has already sent one mail.
            string page = Post(site, P + "Post.aspx", site.GetText(P + "Post.aspx"), mail);
            mail["tbx_Subject"] = subject + "b";
            Assert.Contains("alert('成功：邮件已发送！')", page = Post(site, P + "Post.aspx", page, mail));
            // Two separate sent rows in id order prove the second send created a new mail instead
            // of updating the first.
            Assert.Equal(subject + "|" + subject + "b", Site.Sql("SELECT string_agg(subject, '|' ORDER BY id) FROM renlatia_mail WHERE censor AND subject LIKE '" + subject + "%'"));

            mail.Remove("btn_Send");
            page = Post(site, P + "Post.aspx", page, new Dictionary<string, string>(mail) { ["tbx_Subject"] = subject + "c", ["btn_Draft"] = "存草稿" });
            // Removing the draft row behind the page's back leaves the page pointing at a mail
            // that no longer exists.
            Site.Sql("DELETE FROM renlatia_mail WHERE subject = '" + subject + "c'");   // the draft is deleted meanwhile
            // Sending from that page must not report success.
            Assert.DoesNotContain("alert('成功", Post(site, P + "Post.aspx", page, new Dictionary<string, string>(mail) { ["tbx_Subject"] = subject + "c", ["btn_Send"] = "发送" }));
        }

        [Fact]
        public void UploadBeyondTheUserLimitIsRefusedWithTheFileName()
        {
            Site.AddUser("mailsmall");
            // With a limit of 0 any non-empty file is over the limit, so the upload must be
            // refused.
            Site.Sql("UPDATE system_userdetail SET filesize = 0 WHERE username = 'mailsmall'");
            var r = Upload(new Site().SignIn("mailsmall", "pass123"), "", "big.png", Png);
            // The refusal text is followed by a blank line and the rejected file names.
            Assert.Equal("下列附件大小超出0M限制，上传失败！\n\nbig.png", r.GetProperty("error").GetString());
            Assert.Equal(0, r.GetProperty("data").GetArrayLength());
        }

        [Fact]
        public void UploadAddsOnlyToTheUsersOwnDraft()
        {
            var site = new Site().SignIn();
            // "mine" is a draft addressed from admin; "other" keeps NewMail's default sender, so
            // admin does not own it.
            string k = Unique(), mine = NewMail(k, addresser: "admin", censor: false), other = NewMail(k + "b", censor: false);
            // The first attachment on a mail lands in slot 0.
            Assert.Equal(0, Upload(site, mine, "a.png", Png).GetProperty("data")[0].GetProperty("fid").GetInt32());
            Assert.Equal(0, Upload(site, other, "a.png", Png).GetProperty("data").GetArrayLength());
            // Ordered by id, mine was inserted first, so "a.png|" means only mine received the
            // file and other's slot stayed empty.
            Assert.Equal("a.png|", Site.Sql("SELECT string_agg(coalesce(file0name, ''), '|' ORDER BY id) FROM renlatia_mail WHERE id IN (" + mine + ", " + other + ")"));
        }

        [Fact]
        public void InboxFiltersPagesMarksReadFilesAwayAndDeletes()
        {
            var site = new Site().SignIn();
            string k = Unique();
            // Twenty-two matching mails numbered 00 to 21; the old one and the one addressed to
            // another user must stay out of the count.
            for (int i = 0; i < 22; i++) NewMail(k + "-" + i.ToString("00"));
            NewMail(k + "-old", extra: ", sendtime", values: ", now() - interval '2 years'");
            NewMail(k + "-notmine", "bob");
            string page = Post(site, P + "Receive.aspx", site.GetText(P + "Receive.aspx"), new Dictionary<string, string> { ["tbx_Keyword"] = k, ["btnSearch"] = "搜索" });
            Assert.Contains("当前有22封邮件", page);
            // A first page of 20 rows and a second page holding the remaining 2 show the grid
            // pages by 20.
            Assert.Equal(20, Regex.Matches(page, k + "-\\d\\d").Count);
            string pager = Regex.Match(page, "name=\"(GridView1\\$ctl\\d+\\$ddlPageIndex)\"").Groups[1].Value;
            // The pager is a dropdown, so the postback names it as the event target and sets its
            // value to index 1 to show the second page.
            Assert.Equal(2, Regex.Matches(Post(site, P + "Receive.aspx", page, new Dictionary<string, string> { ["tbx_Keyword"] = k, ["__EVENTTARGET"] = pager, [pager] = "1" }), k + "-\\d\\d").Count);

            // These checkbox names come from the first page; the rows appear newest first, so
            // indexes 0 to 3 hold mails 21, 20, 19 and 18.
            var cbx = Checks(page);
            page = Post(site, P + "Receive.aspx", page, new Dictionary<string, string> { ["tbx_Keyword"] = k, ["__EVENTTARGET"] = "lbtReadAll", [cbx[0]] = "on", [cbx[1]] = "on" });
            // Marking two rows read sets ruleread on exactly those two rows.
            Assert.Equal(",admin,|,admin,", Site.Sql("SELECT string_agg(ruleread, '|') FROM renlatia_mail WHERE subject LIKE '" + k + "-%' AND ruleread IS NOT NULL"));
            // The read-status option value is taken from the page itself and HTML-decoded before
            // being posted back.
            string read = WebUtility.HtmlDecode(Regex.Match(page, "<option value=\"([^\"]*)\">已读").Groups[1].Value);
            Assert.Contains("当前有2封邮件", Post(site, P + "Receive.aspx", page, new Dictionary<string, string> { ["tbx_Keyword"] = k, ["__EVENTTARGET"] = "ddlStatus", ["ddlStatus"] = read }));

            page = Post(site, P + "Receive.aspx", page, new Dictionary<string, string> { ["tbx_Keyword"] = k, ["__EVENTTARGET"] = "lbtSaveAll", [cbx[2]] = "on" });
            // Filing index 2 copies mail 19 into the filed-mail table with admin as its manager.
            Assert.Equal(k + "-19|admin", Site.Sql("SELECT subject || '|' || rulemanage FROM renlatia_mailsave WHERE subject LIKE '" + k + "-%'"));
            page = Post(site, P + "Receive.aspx", page, new Dictionary<string, string> { ["tbx_Keyword"] = k, ["__EVENTTARGET"] = "lbtDeleteAll", [cbx[3]] = "on" });
            // Deleting index 3 does not remove mail 18; it records admin in rulelist, which hides
            // the mail from admin's inbox.
            Assert.Equal(",admin,", Site.Sql("SELECT rulelist FROM renlatia_mail WHERE subject = '" + k + "-18'"));
            // 22 minus the one deleted mail leaves 21; the filed mail still counts because filing
            // kept it in the inbox.
            Assert.Contains("当前有21封邮件", page);
            Assert.DoesNotContain(k + "-18", page);
            Assert.Equal(21, Call(site, "Receive.aspx", "getList", Dates(k)).GetProperty("data").GetArrayLength());
        }

        [Fact]
        public void ViewAReceivedMailItsAttachmentsAndItsPageMethods()
        {
            var site = new Site().SignIn();
            string k = Unique(), id = WithFile(k);
            string page = site.GetText(P + "View.aspx?id=" + id);
            Assert.Contains(">" + k + "</span>", page);
            // The attachment list is written into a script call naming File.ashx and slot 0.
            Assert.Contains("linkFile('Files','/App/OA/Mail/File.ashx',[{\"id\":\"" + id + "\",\"fid\":0,\"fileName\":\"a.png\"", page);
            Assert.Contains("OA/Mail/Post.aspx?recipients=bob&amp;recipientstext=Tbob&amp;subject=" + k, page);
            // Opening the page alone marks the mail read for the viewer.
            Assert.Equal(",admin,", Site.Sql("SELECT ruleread FROM renlatia_mail WHERE id = " + id));

            var data = Call(site, "View.aspx", "getData", new { id }).GetProperty("data");
            Assert.Equal(k, data.GetProperty("title").GetString());
            // The URL built by getData is lower case.
            Assert.Equal("/app/oa/mail/file.ashx?id=" + id + "&fid=0", data.GetProperty("file")[0].GetProperty("fileUrl").GetString());
            // Clearing ruleread first shows that setData marks the mail read again on its own.
            Site.Sql("UPDATE renlatia_mail SET ruleread = NULL WHERE id = " + id);
            Call(site, "View.aspx", "setData", new { id });
            // The view count of 2 reflects the page view above plus the setData call.
            Assert.Equal(",admin,|2", Site.Sql("SELECT ruleread || '|' || viewamount FROM renlatia_mail WHERE id = " + id));
        }

        [Fact]
        public void ViewRejectsWithACommentFilesAwayForwardsAndDeletes()
        {
            var site = new Site().SignIn();
            string k = Unique(), id = WithFile(k), page = site.GetText(P + "View.aspx?id=" + id);
            // A quick reply with a comment records the replier in rulewrite and appends the
            // comment HTML-encoded after the replier's display name.
            page = Post(site, P + "View.aspx?id=" + id, page, new Dictionary<string, string> { ["FormView1$tbx_Comment"] = "no<", ["FormView1$SubmitButton"] = "快速回复" });
            Assert.Equal("2|,admin,|true", Site.Sql("SELECT revertamount || '|' || rulewrite || '|' || (comment LIKE '%管理员：</font>&nbsp;no&lt;%') FROM renlatia_mail WHERE id = " + id));

            // Image buttons post their click coordinates as .x and .y fields; the reply links to
            // the editor with the id of a new copy.
            string copy = Regex.Match(Post(site, P + "View.aspx?id=" + id, page, new Dictionary<string, string> { ["FormView1$TransmitMail.x"] = "1", ["FormView1$TransmitMail.y"] = "1" }), "OA/Mail/Post.aspx\\?mode=edit&id=(\\d+)").Groups[1].Value;
            // The forwarded copy is a draft owned by admin and keeps the attachment.
            Assert.Equal("false|admin|a.png", Site.Sql("SELECT censor || '|' || addresser || '|' || file0name FROM renlatia_mail WHERE id = " + copy));
            Assert.Contains("value=\"转发：" + k + "\"", site.GetText(P + "Post.aspx?mode=edit&id=" + copy));

            Assert.Contains("当前邮件归档成功", Post(site, P + "View.aspx?id=" + id, page, new Dictionary<string, string> { ["FormView1$SaveMail.x"] = "1", ["FormView1$SaveMail.y"] = "1" }));
            // Filing from the view page writes the same manager value as filing from the inbox.
            Assert.Equal("admin", Site.Sql("SELECT rulemanage FROM renlatia_mailsave WHERE id = " + id));
            Assert.Contains("当前邮件删除成功", Post(site, P + "View.aspx?id=" + id, page, new Dictionary<string, string> { ["FormView1$DeleteMail.x"] = "1", ["FormView1$DeleteMail.y"] = "1" }));
            // Deleting from the view page hides the mail through rulelist rather than removing the
            // row.
            Assert.Equal(",admin,", Site.Sql("SELECT rulelist FROM renlatia_mail WHERE id = " + id));
        }

        [Fact]
        public void ForwardingAMailWhoseSubjectHasAnApostropheKeepsTheScriptWhole()
        {
            var site = new Site().SignIn();
            // The doubled apostrophe is SQL escaping, so the stored subject holds a single
            // apostrophe.
            string k = Unique(), id = NewMail(k + " it''s"), page = site.GetText(P + "View.aspx?id=" + id);
            page = Post(site, P + "View.aspx?id=" + id, page, new Dictionary<string, string> { ["FormView1$TransmitMail.x"] = "1", ["FormView1$TransmitMail.y"] = "1" });
            Assert.Contains("'转发邮件：" + k + " it\\u0027s'", page);
        }

        [Fact]
        public void AUserWithAnApostropheListsHisDrafts()
        {
            // The account name is given SQL-escaped here, while sign-in below uses the literal
            // name with one apostrophe.
            Site.AddUser("o''mail");
            string k = Unique();
            NewMail(k, addresser: "o''mail", censor: false);
            Assert.Equal(1, Call(new Site().SignIn("o'mail", "pass123"), "Draft.aspx", "getList", Dates(k)).GetProperty("data").GetArrayLength());
        }

        [Fact]
        public void DraftsListOpenForEditFileAwayAndDelete()
        {
            var site = new Site().SignIn();
            string k = Unique(), first = NewMail(k + "-a", addresser: "admin", censor: false);
            NewMail(k + "-b", addresser: "admin", censor: false);
            // Opening a draft in edit mode fills the subject box with its stored subject.
            Assert.Contains("value=\"" + k + "-a\"", site.GetText(P + "Post.aspx?mode=edit&id=" + first));
            Assert.Equal(2, Call(site, "Draft.aspx", "getList", Dates(k)).GetProperty("data").GetArrayLength());

            string page = Post(site, P + "Draft.aspx", site.GetText(P + "Draft.aspx"), new Dictionary<string, string> { ["tbx_Keyword"] = k, ["btnSearch"] = "搜索" });
            Assert.Contains("草稿箱有2封邮件", page);
            // Select$1 acts on the second row; the list is newest first, so that row is the "-a"
            // draft created first.
            page = Post(site, P + "Draft.aspx", page, new Dictionary<string, string> { ["tbx_Keyword"] = k, ["__EVENTTARGET"] = "GridView1", ["__EVENTARGUMENT"] = "Select$1" });
            Assert.Contains("alert('成功：当前邮件归档成功！')", page);
            Assert.Equal(k + "-a|admin", Site.Sql("SELECT subject || '|' || rulemanage FROM renlatia_mailsave WHERE id = " + first));
            // Filing a draft moves it: the row now exists in the filed table and no longer in the
            // mail table.
            Assert.Equal("", Site.Sql("SELECT id FROM renlatia_mail WHERE id = " + first));

            Post(site, P + "Draft.aspx", page, new Dictionary<string, string> { ["tbx_Keyword"] = k, ["__EVENTTARGET"] = "lbtDeleteAll", [Checks(page)[0]] = "on" });
            // Deleting the remaining "-b" draft removes the row outright, leaving none with this
            // prefix.
            Assert.Equal("0", Site.Sql("SELECT count(*) FROM renlatia_mail WHERE subject LIKE '" + k + "-%'"));
        }

        [Fact]
        public void FiledMailsListReadWithAttachmentsAndDelete()
        {
            var site = new Site().SignIn();
            string k = Unique(), id = WithFile(k);
            // Copies the seeded mail into the filed table with admin as manager, including the
            // attachment slot, so the filed pages have something to serve.
            Site.Sql("INSERT INTO renlatia_mailsave (id, subject, body, recipients, addresser, addressertext, sendtime, rulemanage, file0, file0name, file0type, file0size) SELECT id, subject, body, recipients, addresser, addressertext, sendtime, 'admin', file0, file0name, file0type, file0size FROM renlatia_mail WHERE id = " + id);
            Site.Sql("DELETE FROM renlatia_mail WHERE id = " + id);   // filed away, the live mail is gone
            Assert.Equal(k, Call(site, "Save.aspx", "getList", Dates(k)).GetProperty("data")[0].GetProperty("subject").GetString());

            string read = site.GetText(P + "Read.aspx?id=" + id);
            // Filed mails link their attachments through ReadFile.ashx rather than File.ashx.
            Assert.Contains("linkFile('Files','/App/OA/Mail/ReadFile.ashx',[{\"id\":\"" + id + "\",\"fid\":0,\"fileName\":\"a.png\"", read);
            Assert.Equal(Png, site.Get(P + "ReadFile.ashx?id=" + id + "&fid=0").Content.ReadAsByteArrayAsync().Result);
            var data = Call(site, "Read.aspx", "getRead", new { id }).GetProperty("data");
            Assert.Equal(k, data.GetProperty("title").GetString());
            Assert.Equal("a.png", data.GetProperty("file")[0].GetProperty("fileName").GetString());
            // The fileUrl returned by getRead is fetched as given and must return the same bytes.
            Assert.Equal(Png, site.Get(data.GetProperty("file")[0].GetProperty("fileUrl").GetString()).Content.ReadAsByteArrayAsync().Result);
            Call(site, "Read.aspx", "setRead", new { id });
            // setRead records the reader's account and display name and leaves the view count at
            // 1.
            Assert.Equal(",admin,|管理员|1", Site.Sql("SELECT ruleread || '|' || rulereadtext || '|' || viewamount FROM renlatia_mailsave WHERE id = " + id));

            string page = Post(site, P + "Save.aspx", site.GetText(P + "Save.aspx"), new Dictionary<string, string> { ["tbx_Keyword"] = k, ["btnSearch"] = "搜索" });
            Assert.Contains("当前有1封归档邮件", page);
            Post(site, P + "Save.aspx", page, new Dictionary<string, string> { ["tbx_Keyword"] = k, ["__EVENTTARGET"] = "lbtDeleteAll", [Checks(page)[0]] = "on" });
            Assert.Equal("0", Site.Sql("SELECT count(*) FROM renlatia_mailsave WHERE id = " + id));
        }

        [Fact]
        public void AttachmentsAreServedToRecipientsAndTheSenderOnly()
        {
            var site = new Site().SignIn();
            string mine = WithFile(Unique()), other = WithFile(Unique(), "bob");
            var file = site.Get(P + "File.ashx?id=" + mine + "&fid=0");
            Assert.Equal("image/png", file.Content.Headers.ContentType.MediaType);
            Assert.Equal(Png, file.Content.ReadAsByteArrayAsync().Result);
            // A mail addressed to someone else, with another sender, yields an empty body instead
            // of the file.
            Assert.Empty(site.Get(P + "File.ashx?id=" + other + "&fid=0").Content.ReadAsByteArrayAsync().Result);
            Assert.Equal(Png, site.Get(P + "Img.ashx?id=" + mine + "&fid=0").Content.ReadAsByteArrayAsync().Result);
            Assert.Empty(site.Get(P + "Img.ashx?id=" + other + "&fid=0").Content.ReadAsByteArrayAsync().Result);
            // A PNG stores its width as four big-endian bytes at offsets 16 to 19 of the IHDR
            // chunk, so byte 19 equal to 2 shows the image was resized to width 2.
            Assert.Equal(2, site.Get(P + "Img.ashx?id=" + mine + "&fid=0&width=2").Content.ReadAsByteArrayAsync().Result[19]); // IHDR width
        }

        [Fact]
        public void SettingsOpenForInsertSaveDefaultsThenOpenForEdit()
        {
            string user = Unique();
            Site.AddUser(user);
            var site = new Site().SignIn(user, "pass123");
            // A user with no settings row gets the form in insert mode, prefilled with port 110.
            string page = site.GetText(P + "Setting.aspx");
            Assert.Contains("FormView1$InsertButton", page);
            Assert.Contains("value=\"110\" name=\"FormView1$POP3_PortTextBox\"", page);
            // Posting the checkbox as the event target with "on" re-renders the SMTP fields
            // enabled.
            page = Post(site, P + "Setting.aspx", page, new Dictionary<string, string> { ["__EVENTTARGET"] = "FormView1$SMTP_LoginCheckBox", ["FormView1$SMTP_LoginCheckBox"] = "on" });
            Assert.DoesNotContain("disabled", page);
            // The same postback without the checkbox field means unchecked, so the login fields
            // come back disabled.
            page = Post(site, P + "Setting.aspx", page, new Dictionary<string, string> { ["__EVENTTARGET"] = "FormView1$SMTP_LoginCheckBox" });
            Assert.Contains("name=\"FormView1$SMTP_UserNameTextBox\" disabled=\"disabled\"", page);

            var r = site.PostBack(P + "Setting.aspx", page, new Dictionary<string, string> { ["FormView1$SMTP_LoginCheckBox"] = "on", ["FormView1$SMTP_ServerTextBox"] = "smtp.x", ["FormView1$InsertButton"] = "保存" });
            // A successful insert answers with a redirect instead of the page, so the raw response
            // is used and its status checked.
            Assert.Equal(HttpStatusCode.Found, r.StatusCode);
            // Fields left out of the post are saved with their defaults: ports 110 and 25 and a
            // timeout of 60.
            Assert.Equal("110|25|60|smtp.x|true", Site.Sql("SELECT pop3_port || '|' || smtp_port || '|' || timeout || '|' || smtp_server || '|' || smtp_login FROM renlatia_mailsetting WHERE owner = '" + user + "'"));
            // Once the row exists, the page opens in edit mode, so the next save uses
            // UpdateButton.
            page = site.GetText(P + "Setting.aspx");
            Assert.Contains("value=\"smtp.x\"", page);
            Post(site, P + "Setting.aspx", page, new Dictionary<string, string> { ["FormView1$TimeoutTextBox"] = "90", ["FormView1$UpdateButton"] = "保存" });
            Assert.Equal("90", Site.Sql("SELECT timeout FROM renlatia_mailsetting WHERE owner = '" + user + "'"));
        }

        [Fact]
        public void AdminListsAllMailsAndDeletesWithALogRow()
        {
            var site = new Site().SignIn();
            string k = Unique();
            // Neither sender nor recipient is admin, yet the admin list must still show this mail.
            NewMail(k, "bob", "carol");
            string page = Post(site, P + "Admin/Admin.aspx", site.GetText(P + "Admin/Admin.aspx"), new Dictionary<string, string> { ["tbx_Keyword"] = k, ["btnSearch"] = "搜索" });
            Assert.Contains("系统中有1封邮件", page);
            Post(site, P + "Admin/Admin.aspx", page, new Dictionary<string, string> { ["tbx_Keyword"] = k, ["__EVENTTARGET"] = "lbtDeleteAll", [Checks(page)[0]] = "on" });
            Assert.Equal("0", Site.Sql("SELECT count(*) FROM renlatia_mail WHERE subject = '" + k + "'"));
            // The delete writes a log row naming the acting account and the deleted subject.
            Assert.Equal("admin", Site.Sql("SELECT username FROM system_log WHERE message = '删除邮件“" + k + "”成功'"));
        }

        [Fact]
        public void UsedShowsTheSpaceLeftPerUserAndSorts()
        {
            string user = Unique();
            Site.AddUser(user);
            // Gives the user 10 units each of mail and file space.
            Site.Sql("UPDATE system_userdetail SET mailspace = 10, filespace = 10 WHERE username = '" + user + "'");
            // 9437184 bytes is 9 × 1024 × 1024, so 9 of the 10 are used and the row shows 1 left.
            NewMail(Unique(), addresser: user, extra: ", file0size", values: ", 9437184");
            var site = new Site().SignIn();
            string page = Post(site, P + "Admin/Used.aspx", site.GetText(P + "Admin/Used.aspx"), new Dictionary<string, string> { ["tbxKeyword"] = user, ["btnSearch"] = "搜索" });
            Assert.Contains("当前有 1 个用户", page);
            // The row is drawn in red, and the 1 in the fourth cell is 10 minus the 9 used.
            Assert.Matches("<tr style=\"color:Red;\">\\s*<td>T" + user + "</td><td>" + user + "</td><td>10</td><td>1</td><td>10</td><td>10</td>", page);

            // The first sort postback on the account column starts from a fresh page and orders
            // the rows one way.
            page = Post(site, P + "Admin/Used.aspx", site.GetText(P + "Admin/Used.aspx"), new Dictionary<string, string> { ["__EVENTTARGET"] = "GridView1", ["__EVENTARGUMENT"] = "Sort$账号" });
            var asc = Regex.Matches(page, "<tr[^>]*>\\s*<td>[^<]*</td><td>([^<]+)</td>").Select(m => m.Groups[1].Value).ToList();
            // Sorting the same column again from the returned page reverses the order, so the
            // second list must equal the first reversed.
            page = Post(site, P + "Admin/Used.aspx", page, new Dictionary<string, string> { ["__EVENTTARGET"] = "GridView1", ["__EVENTARGUMENT"] = "Sort$账号" });
            var desc = Regex.Matches(page, "<tr[^>]*>\\s*<td>[^<]*</td><td>([^<]+)</td>").Select(m => m.Groups[1].Value).ToList();
            Assert.True(asc.Count > 1);
            Assert.Equal(Enumerable.Reverse(asc), desc);
        }
    }
}
