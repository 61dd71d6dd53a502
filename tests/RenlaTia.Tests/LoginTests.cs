/*
 * Signs in through the login page in three ways (posting its form, calling its page methods,
 * reusing the forms cookie), then checks redirects, cookies, alert scripts and system_log rows.
 * Login fetches the page first so that the postback carries the page's current hidden fields. Logs
 * counts matching log rows; tests compare counts before and after because rows from earlier runs
 * stay. The allowed-address test changes iptest's allowip between requests and reuses one
 * signed-in Site so that its forms cookie goes with the later requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace RenlaTia.Tests
{
    /// <summary>Sign-in on ~/login.aspx, automatic sign-in, its page methods and the licence state it shows.</summary>
    public class LoginTests
    {
        static HttpResponseMessage Login(Site site, string user, string password, bool remember = false, bool mobile = false)
        {
            // ibtLogin.x and ibtLogin.y are what a browser sends when an image button is clicked,
            // which is how the page learns that the button was pressed.
            var fields = new Dictionary<string, string> { ["tbx_UserName"] = user, ["tbx_Password"] = password, ["ibtLogin.x"] = "1", ["ibtLogin.y"] = "1" };
            if (remember) fields["cbx_Remember"] = "on";
            if (mobile) fields["cbx_Mobile"] = "on";
            return site.PostBack("/login.aspx", site.GetText("/login.aspx"), fields);
        }

        /// <summary>
        /// Counts log rows whose message matches a LIKE pattern, where % stands for any text around
        /// the fixed wording.
        /// </summary>
        static int Logs(string like) => int.Parse(Site.Sql("SELECT count(*) FROM system_log WHERE message LIKE '" + like + "'"));

        [Fact]
        public void LoginPageShowsSignInFormAsTheUnregisteredVersion()
        {
            string page = new Site().GetText("/login.aspx");
            foreach (string id in new[] { "tbx_UserName", "tbx_Password", "cbx_Remember", "cbx_Mobile", "ibtLogin" })
                Assert.Contains("id=\"" + id + "\"", page);
            // The title must carry both bracketed licence markers, which the pattern matches as
            // literal brackets.
            Assert.Matches("<title>[^<]+\\[未注册试用版\\] \\[试用版 0用户\\]", page);
            Assert.Contains("alert('软件服务期已过", page);
        }

        [Fact]
        public void PagesDeclareUtf8()
        {
            Assert.Equal("utf-8", new Site().Get("/login.aspx").Content.Headers.ContentType.CharSet);
        }

        [Fact]
        public void RightPasswordSignsInToTheShellOrThePhoneMenu()
        {
            int before = Logs("%admin”通过电脑手动登录成功%");
            var r = Login(new Site(), "admin", "admin123");
            Assert.Equal("/app/default.aspx", r.Headers.Location.OriginalString);
            Assert.Equal(before + 1, Logs("%admin”通过电脑手动登录成功%"));
            // Without remember, the forms cookie has no expires attribute, so it lasts only for
            // the browser session.
            Assert.DoesNotContain(r.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".RenlaTia=") && c.Contains("expires"));

            var phone = new Site();
            // remember and mobile together send the user to the PWA menu and make the cookie
            // persistent. The PWA page itself calls the getIndex page method.
            r = Login(phone, "admin", "admin123", remember: true, mobile: true);
            Assert.Equal("/pwa/index.html", r.Headers.Location.OriginalString);
            Assert.Contains("App/Default.aspx/getIndex", phone.GetText("/pwa/index.html"));
            Assert.Contains(r.Headers.GetValues("Set-Cookie"), c => c.StartsWith(".RenlaTia=") && c.Contains("expires"));
            Assert.Contains(r.Headers.GetValues("Set-Cookie"), c => c.StartsWith("Mobile=True"));
        }

        [Fact]
        public void WrongPasswordAlertsAndIsLogged()
        {
            int before = Logs("%admin”通过电脑手动登录失败！");
            var r = Login(new Site(), "admin", "wrong");
            // A wrong password gets no redirect; the page comes back with an alert, and one more
            // failure row is logged.
            Assert.Equal(HttpStatusCode.OK, r.StatusCode);
            Assert.Contains("alert('失败：用户名或密码错误！')", r.Content.ReadAsStringAsync().Result);
            Assert.Equal(before + 1, Logs("%admin”通过电脑手动登录失败！"));
        }

        [Fact]
        public void AllowIPListWithWildcardsDecidesWhoMaySignIn()
        {
            Site.AddUser("iptest");
            // Neither entry covers the address the test's requests come from. Sign-in is refused
            // both by the form and by the login page method, which returns the error in its JSON.
            Site.Sql("UPDATE system_userdetail SET allowip = '10.1.*.*,192.168.0.1' WHERE username = 'iptest'");
            var r = Login(new Site(), "iptest", "pass123");
            Assert.Contains("alert('失败：当前IP地址不允许登录！')", r.Content.ReadAsStringAsync().Result);
            Assert.True(Logs("%iptest”通过电脑手动登录失败！当前IP不允许登录%") > 0);
            Assert.Equal("{\"data\":\"\",\"error\":\"当前IP地址不允许登录！\"}", new Site().Method("/login.aspx", "login", new { UserName = "iptest", PassWord = "pass123" }));

            // Adding 127.0.*.* admits the test client, so the postback now redirects; each * part
            // matches any value in that position.
            Site.Sql("UPDATE system_userdetail SET allowip = '10.1.*.*,127.0.*.*' WHERE username = 'iptest'");
            var site = new Site();
            Assert.Equal(HttpStatusCode.Found, Login(site, "iptest", "pass123").StatusCode);

            // Automatic sign-in with the forms cookie is refused too once the address is no longer allowed.
            Site.Sql("UPDATE system_userdetail SET allowip = '10.1.*.*' WHERE username = 'iptest'");
            // The login page now redirects back to itself instead of to the shell, and the shell
            // redirects as well.
            r = site.Get("/login.aspx");
            Assert.Equal("/login.aspx", r.Headers.Location.OriginalString);
            Assert.Equal(HttpStatusCode.Found, site.Get("/App/Default.aspx").StatusCode);
        }

        [Fact]
        public void FormsCookieSignsInAutomatically()
        {
            var site = new Site().SignIn();
            int before = Logs("%admin”通过电脑自动登录成功！");
            // Visiting the login page with a valid forms cookie redirects to the shell and logs an
            // automatic sign-in.
            Assert.Equal("/app/default.aspx", site.Get("/login.aspx").Headers.Location.OriginalString);
            Assert.Equal(before + 1, Logs("%admin”通过电脑自动登录成功！"));
        }

        [Fact]
        public void PageMethodsLoginLogAndLogout()
        {
            var site = new Site();
            Assert.Contains("\"error\":\"用户名或密码错误！\"", site.Method("/login.aspx", "login", new { UserName = "admin", PassWord = "bad" }));
            string ok = site.Method("/login.aspx", "login", new { UserName = "admin", PassWord = "admin123" });
            // A successful login method returns the cookie name and value in data. The test adds
            // that cookie to the client itself, and the shell then opens.
            var ticket = System.Text.Json.JsonDocument.Parse(ok).RootElement.GetProperty("data");
            Assert.Equal(".RenlaTia", ticket.GetProperty("cookieName").GetString());
            site.Cookies.Add(new Uri(Site.Url), new Cookie(".RenlaTia", ticket.GetProperty("cookieValue").GetString()));
            Assert.Equal(HttpStatusCode.OK, site.Get("/App/Default.aspx").StatusCode);

            // The log method records a sign-in for the current user by the way it is given.
            Assert.Contains("登录日志记录成功", site.Method("/login.aspx", "log", new { way = "扫码" }));
            Assert.True(Logs("%admin”通过手机扫码登录成功！") > 0);

            // logout answers with the cookie name, after which the shell redirects again.
            Assert.Contains("\"data\":\".RenlaTia\"", site.Method("/login.aspx", "logout"));
            Assert.Equal(HttpStatusCode.Found, site.Get("/App/Default.aspx").StatusCode);
        }
    }
}
