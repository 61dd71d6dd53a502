/*
 * Exercises the three picker pages over HTTP with a signed-in Site client, driving them as Web
 * Forms postbacks or as JSON page methods, then checking the rendered markup and the returned
 * popup script. Tests that need their own users or files first write them into the databases with
 * Site.AddUser and Site.Sql. A random suffix in each name keeps reruns from colliding. Text and
 * Box are the shared helpers: Text fails the test on any non-OK response, and Box finds the
 * generated checkbox name of a tree node from its title.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace RenlaTia.Tests
{
    /// <summary>The pickers at ~/App/com/: SelectUser, SelectUserAffair and SelectFile.</summary>
    public class PickerTests
    {
        /// <summary>
        /// User and Affair carry frm=f1, which comes back as the first element of the popup array
        /// that the tests assert on.
        /// </summary>
        const string User = "/App/com/SelectUser.aspx?frm=f1", Affair = "/App/com/SelectUserAffair.aspx?frm=f1", File = "/App/com/SelectFile.aspx";

        /// <summary>
        /// Reads the body before the assertion so that a failure message carries the page the
        /// server returned.
        /// </summary>
        static string Text(HttpResponseMessage r)
        {
            string text = r.Content.ReadAsStringAsync().Result;
            Assert.True(r.StatusCode == HttpStatusCode.OK, r.StatusCode + " " + text);
            return text;
        }

        /// <summary>
        /// The tree renders each checkbox with a generated name such as TreeView1_cs_1_0, followed
        /// by its type and then its title. The user text goes into the pattern unescaped, so it
        /// must hold no regex metacharacters. When nothing matches, the result is an empty string.
        /// </summary>
        static string Box(string page, string user) => Regex.Match(page, "name=\"(TreeView1_cs_[\\d_]+)\" type=\"checkbox\" title=\"" + user + "\"").Groups[1].Value;

        [Fact]
        public void SelectUserReturnsTheCheckedUsers()
        {
            var site = new Site().SignIn();
            string page = site.GetText(User);
            Assert.Contains("总部", page);
            // Resolves the organization icon's src against the picker's URL so that a relative
            // path becomes absolute, then checks that the image is served.
            Assert.Equal(HttpStatusCode.OK, site.Get(new Uri(new Uri(Site.Url + User), Regex.Match(page, "src=\"([^\"]+icon16Organization.png)\"").Groups[1].Value).AbsolutePath).StatusCode);
            // Only the admin checkbox and the OK button are posted; PostBack copies every hidden
            // field from the page.
            string r = Text(site.PostBack(User, page, new Dictionary<string, string> { [Box(page, "admin")] = "on", ["btn_Ok"] = "确定" }));
            Assert.Contains("popup(new Array('f1','admin','管理员'))", r);
        }

        [Fact]
        public void SelectUserSearchListsUsersAndEmptySearchTheOrganization()
        {
            string user = "pk" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Site.AddUser(user);
            var site = new Site().SignIn();
            // A keyword search replaces the tree with the matching users, so the root node text
            // must no longer appear.
            string page = Text(site.PostBack(User, site.GetText(User), new Dictionary<string, string> { ["tbx_Keyword"] = user, ["btnSearch"] = "搜索" }));
            Assert.Contains("title=\"" + user + "\"", page);
            Assert.DoesNotContain("总部", page);
            page = Text(site.PostBack(User, page, new Dictionary<string, string> { ["tbx_Keyword"] = "", ["btnSearch"] = "搜索" }));
            Assert.Matches("name=\"TreeView1_cs_1_0\" type=\"checkbox\" /><a[^>]*>总部", page);   // a user who may pick several may pick the kind too
        }

        [Fact]
        public void PageMethodsListKindsUsersAndSearchByPinyinInitials()
        {
            string user = "pk" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Site.AddUser(user);
            // Gives the user a three-character real name so that search can be tried by pinyin
            // initials (zqs) and by a single character; zqx differs in the last initial and must
            // miss.
            Site.Sql("UPDATE system_userdetail SET truename = '郑钱孙' WHERE username = '" + user + "'");
            var site = new Site().SignIn();
            Assert.Contains("总部", site.Method("/App/com/SelectUser.aspx", "getKind"));
            Assert.Contains("\"admin\"", site.Method("/App/com/SelectUser.aspx", "getList", new { kind = "0001" }));
            Assert.Contains(user, site.Method("/App/com/SelectUser.aspx", "search", new { search = "zqs" }));
            Assert.Contains(user, site.Method("/App/com/SelectUser.aspx", "search", new { search = "钱" }));
            Assert.DoesNotContain(user, site.Method("/App/com/SelectUser.aspx", "search", new { search = "zqx" }));
            // An empty search still returns the new user.
            Assert.Contains(user, site.Method("/App/com/SelectUser.aspx", "search", new { search = "" }));
        }

        [Fact]
        public void SelectUserAffairSavesCheckedKindsAndUsers()
        {
            var site = new Site().SignIn();
            string page = site.GetText(Affair);
            // A user's box name with its last segment cut off is the box of his kind:
            // TreeView1_cs_1_0_2 gives TreeView1_cs_1_0.
            string box = Box(page, "admin"), kind = box.Substring(0, box.LastIndexOf('_'));
            string r = Text(site.PostBack(Affair, page, new Dictionary<string, string> { [kind] = "on", [box] = "on", ["btn_Ok"] = "确定" }));
            // Checked kinds and users come back joined by commas, with codes in the second element
            // and display names in the third.
            Assert.Contains("popup(new Array('f1','0001,admin','总部,管理员'))", r);
        }

        [Fact]
        public void SelectFileListsReadableFilesByFolderAndKeyword()
        {
            string id = Guid.NewGuid().ToString("N").Substring(0, 8);
            // Three file kinds are created. For r, ruleread names admin; for w, ruleread names
            // only bob, but rulewrite (set next) names admin; for o, only bob is named. Signed in
            // as admin, the files of r and w must be listed and the file of o must not, and kind o
            // must not be offered in the dropdown.
            Site.Sql("INSERT INTO renlatia_filekind (code, name, orderno, ruleread) VALUES ('r" + id + "', 'kr" + id + "', 1, ',admin,'), ('w" + id + "', 'kw" + id + "', 2, 'bob'), ('o" + id + "', 'ko" + id + "', 3, 'bob')");
            Site.Sql("UPDATE renlatia_filekind SET rulewrite = 'admin' WHERE code = 'w" + id + "'");
            Site.Sql("INSERT INTO renlatia_file (kind, file0name, file0size, addressertext) VALUES ('r" + id + "', 'a" + id + ".txt', 1, 'x'), ('w" + id + "', 'b" + id + ".txt', 1, 'x'), ('o" + id + "', 'c" + id + ".txt', 1, 'x')");
            var site = new Site().SignIn();
            string page = site.GetText(File);
            Assert.Contains("a" + id + ".txt", page);
            Assert.Contains("b" + id + ".txt", page);
            Assert.DoesNotContain("c" + id + ".txt", page);
            Assert.DoesNotContain("value=\"o" + id + "\"", page);
            // The keyword narrows the list by file name, so only the b file is left.
            string found = Text(site.PostBack(File, page, new Dictionary<string, string> { ["tbx_Keyword"] = "b" + id, ["btnSearch"] = "搜索" }));
            Assert.Contains("b" + id + ".txt", found);
            Assert.DoesNotContain("a" + id + ".txt", found);
            // Setting __EVENTTARGET to ddl_Kind makes the server treat the post as a dropdown
            // change, which narrows the list to kind r. It is posted from the first page, not from
            // the search result.
            page = Text(site.PostBack(File, page, new Dictionary<string, string> { ["__EVENTTARGET"] = "ddl_Kind", ["ddl_Kind"] = "r" + id }));
            Assert.Contains("a" + id + ".txt", page);
            Assert.DoesNotContain("b" + id + ".txt", page);
        }
    }
}
