/*
 * Handles sign-in three ways: automatic login for a user who already holds a forms-authentication
 * cookie, manual login through the page form, and static web methods that return JSON to a script
 * client. Each login path first checks the client address against the user's AllowIP list, where
 * trailing octets may be written as *. Manual and script logins then validate the password with
 * Membership. A successful page login writes a log entry and redirects to the mobile PWA or the
 * desktop app, chosen by the Mobile cookie or checkbox.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Configuration;

namespace RenlaTia
{
    public partial class Login : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // License data is loaded once per application and kept in Application state;
                // GetLicenses must return at least six entries, since indexes 0 to 5 are read, and
                // entry 4 appears in the title only when it is non-empty.
                if (Application["AppTitle"] == null)
                {
                    string[] license = Web.Lib.GetLicenses("RenlaTia");
                    Application["RegName"] = license[0];
                    Application["AppName"] = license[1];
                    Application["AppTitle"] = license[0] + license[1] + " [" + license[2] + " " + license[3] + "用户] " + ((string.IsNullOrEmpty(license[4])) ? "" : "[" + license[4] + "到期]");
                    Application["AppLicense"] = license[3];
                    Application["Upgrade"] = license[5];
                }

                // A returning user with a valid auth cookie skips the form, but only after the
                // same IP check a manual login gets.
                if (User.Identity.IsAuthenticated)
                {
                    bool isAllowIP = true;
                    // AllowIP holds a comma-separated list of addresses or patterns; a null or
                    // empty value means no restriction.
                    string ip = Web.Lib.GetField("system_UserDetail", "AllowIP", "UserName='" + User.Identity.Name.Replace("'", "''") + "'");
                    if (ip != null && ip != "")
                    {
                        string[] arrIp = Request.UserHostAddress.Split(".".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
                        // Only dotted four-part addresses are checked; any other form, such as an
                        // IPv6 address, leaves isAllowIP true.
                        if (arrIp.Length == 4)
                        {
                            ip = ("," + ip + ",").Replace(".*,", "." + arrIp[arrIp.Length - 1] + ",");
                            ip = ip.Replace(".*." + arrIp[arrIp.Length - 1] + ",", "." + arrIp[arrIp.Length - 2] + "." + arrIp[arrIp.Length - 1] + ",");
                            ip = ip.Replace(".*." + arrIp[arrIp.Length - 2] + "." + arrIp[arrIp.Length - 1] + ",", "." + arrIp[arrIp.Length - 3] + "." + arrIp[arrIp.Length - 2] + "." + arrIp[arrIp.Length - 1] + ",");

                            if (!ip.Contains("," + Request.UserHostAddress + ","))
                            {
                                isAllowIP = false;
                                ClientScript.RegisterClientScriptBlock(GetType(), "", "<script>alert('失败：当前IP地址不允许登录！');</script>");
                                // 添加日志
                                if (Request.Cookies["Mobile"] != null && Convert.ToBoolean(Request.Cookies["Mobile"].Value))
                                {
                                    Web.Lib.MyLog("应用日志", 0, "用户“" + User.Identity.Name + "”通过手机自动登录失败！当前IP不允许登录", "", Request.UserHostAddress, User.Identity.Name);
                                }
                                else
                                {
                                    Web.Lib.MyLog("应用日志", 0, "用户“" + User.Identity.Name + "”通过电脑自动登录失败！当前IP不允许登录", "", Request.UserHostAddress, User.Identity.Name);
                                }
                                // Signing out before the redirect drops the auth cookie, so the
                                // next load shows the form instead of retrying the automatic
                                // login.
                                FormsAuthentication.SignOut();
                                Response.Redirect(FormsAuthentication.LoginUrl);
                            }
                        }
                    }

                    // Membership.GetUser() marks the current user as active, and UpdateUser writes
                    // that record back before the redirect.
                    if (isAllowIP)
                    {
                        // 自动登录
                        Membership.UpdateUser(Membership.GetUser());
                        // 添加日志
                        if (Request.Cookies["Mobile"] != null && Convert.ToBoolean(Request.Cookies["Mobile"].Value))
                        {
                            Web.Lib.MyLog("应用日志", 0, "用户“" + User.Identity.Name + "”通过手机自动登录成功！", "", Request.UserHostAddress, User.Identity.Name);
                            Response.Redirect("~/pwa/index.html");
                        }
                        else
                        {
                            Web.Lib.MyLog("应用日志", 0, "用户“" + User.Identity.Name + "”通过电脑自动登录成功！", "", Request.UserHostAddress, User.Identity.Name);
                            Response.Redirect("~/app/default.aspx");
                        }
                    }
                }
                else
                {
                    Page.Title = Application["AppTitle"].ToString();
                    ltl_Notice.Text = ConfigurationManager.AppSettings["Notice"];
                    // Load runs after cbx_Mobile_Init, so a mobile browser ticks the box even when
                    // the Mobile cookie said False.
                    HttpBrowserCapabilities browser = Request.Browser;
                    if (browser.IsMobileDevice)
                    {
                        cbx_Mobile.Checked = true;
                    }
                }

                // AppName carries the trial marker for an unregistered license; the alert is added
                // on the first load of the form.
                if (Application["AppName"] != null && Application["AppName"].ToString().Contains("[未注册试用版]"))
                {
                    ClientScript.RegisterStartupScript(GetType(), "", "alert('软件服务期已过，请致辞电：000-0000000  网址：www.vendor.example')", true);
                }
            }
        }

        /// <summary>
        /// Restores the device choice saved by an earlier mobile login; Convert.ToBoolean throws if
        /// the cookie holds anything other than True or False.
        /// </summary>
        protected void cbx_Mobile_Init(object sender, EventArgs e)
        {
            if (Request.Cookies["Mobile"] != null)
            {
                cbx_Mobile.Checked = Convert.ToBoolean(Request.Cookies["Mobile"].Value);
            }
        }

        protected void ibtLogin_Click(object sender, ImageClickEventArgs e)
        {
            // User names are trimmed and lower-cased before lookup and validation; an empty name
            // does nothing, with no message.
            string userName = tbx_UserName.Text.Trim().ToLower();
            if (userName != "")
            {
                bool isAllowIP = true;
                string ip = Web.Lib.GetField("system_UserDetail", "AllowIP", "UserName='" + userName.Replace("'", "''") + "'");
                if (ip != null && ip != "")
                {
                    string[] arrIp = Request.UserHostAddress.Split(".".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
                    if (arrIp.Length == 4)
                    {
                        ip = ("," + ip + ",").Replace(".*,", "." + arrIp[arrIp.Length - 1] + ",");
                        ip = ip.Replace(".*." + arrIp[arrIp.Length - 1] + ",", "." + arrIp[arrIp.Length - 2] + "." + arrIp[arrIp.Length - 1] + ",");
                        ip = ip.Replace(".*." + arrIp[arrIp.Length - 2] + "." + arrIp[arrIp.Length - 1] + ",", "." + arrIp[arrIp.Length - 3] + "." + arrIp[arrIp.Length - 2] + "." + arrIp[arrIp.Length - 1] + ",");

                        // Unlike the automatic path, a refused address does not redirect: the page
                        // re-renders with the alert, and isAllowIP skips the password check.
                        if (!ip.Contains("," + Request.UserHostAddress + ","))
                        {
                            isAllowIP = false;

                            ClientScript.RegisterClientScriptBlock(GetType(), "", "<script>alert('失败：当前IP地址不允许登录！');</script>");
                            // 添加日志
                            if (cbx_Mobile.Checked)
                            {
                                Web.Lib.MyLog("应用日志", 0, "用户“" + userName + "”通过手机手动登录失败！当前IP不允许登录）", "", Request.UserHostAddress, userName);
                            }
                            else
                            {
                                Web.Lib.MyLog("应用日志", 0, "用户“" + userName + "”通过电脑手动登录失败！当前IP不允许登录）", "", Request.UserHostAddress, userName);
                            }
                        }
                    }
                }

                if (isAllowIP)
                {
                    // The ticket lasts one year and is persistent only when Remember is checked;
                    // without it the cookie has no Expires and ends with the browser session.
                    if (Membership.ValidateUser(userName, tbx_Password.Text))
                    {
                        // 主动登录
                        FormsAuthenticationTicket authTicket = new FormsAuthenticationTicket(1, userName, DateTime.Now, DateTime.Now.AddYears(1), cbx_Remember.Checked, "");
                        string encryptTicket = FormsAuthentication.Encrypt(authTicket);
                        HttpCookie cookie = new HttpCookie(FormsAuthentication.FormsCookieName, encryptTicket);
                        if (cbx_Remember.Checked)
                        {
                            cookie.Expires = DateTime.Now.AddYears(50);
                        }
                        Response.Cookies.Add(cookie);
                        // 添加日志
                        if (cbx_Mobile.Checked)
                        {
                            // The Mobile cookie drives automatic logins and cbx_Mobile_Init; a
                            // desktop login expires it by dating it a year back.
                            Response.Cookies["Mobile"].Value = cbx_Mobile.Checked.ToString();
                            Response.Cookies["Mobile"].Expires = DateTime.Now.AddYears(1);
                            Web.Lib.MyLog("应用日志", 0, "用户“" + userName + "”通过手机手动登录成功！", "", Request.UserHostAddress, userName);
                            Response.Redirect("~/pwa/index.html");
                        }
                        else
                        {
                            Response.Cookies["Mobile"].Expires = DateTime.Now.AddYears(-1);
                            Web.Lib.MyLog("应用日志", 0, "用户“" + userName + "”通过电脑手动登录成功！", "", Request.UserHostAddress, userName);
                            Response.Redirect("~/app/default.aspx");
                        }
                    }
                    else
                    {
                        ClientScript.RegisterClientScriptBlock(GetType(), "", "<script>alert('失败：用户名或密码错误！');</script>");
                        // 添加日志
                        if (cbx_Mobile.Checked)
                        {
                            Web.Lib.MyLog("应用日志", 0, "用户“" + userName + "”通过手机手动登录失败！", "", Request.UserHostAddress, userName);
                        }
                        else
                        {
                            Web.Lib.MyLog("应用日志", 0, "用户“" + userName + "”通过电脑手动登录失败！", "", Request.UserHostAddress, userName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Script login: rather than setting a cookie, it returns the encrypted ticket for the
        /// client to store. On success data is an object holding cookieName and cookieValue and
        /// error is empty; otherwise data is the empty JSON string and error carries the message.
        /// The user name is used as given, not trimmed or lower-cased.
        /// </summary>
        [System.Web.Services.WebMethod()]
        public static string login(string UserName, string PassWord)
        {
            string data = "\"\"";
            string error = "";
            System.Data.DataTable allow = Web.Lib.GetTable("SELECT AllowIP FROM system_UserDetail WHERE UserName = @p0", UserName);
            string ip = allow.Rows.Count == 0 ? "" : allow.Rows[0][0].ToString();
            string[] arrIp = HttpContext.Current.Request.UserHostAddress.Split(".".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            // Same wildcard expansion as the page handlers, indexed directly because the array has
            // exactly four parts; an IP refusal skips ValidateUser.
            if (ip != "" && arrIp.Length == 4)
            {
                ip = ("," + ip + ",").Replace(".*,", "." + arrIp[3] + ",");
                ip = ip.Replace(".*." + arrIp[3] + ",", "." + arrIp[2] + "." + arrIp[3] + ",");
                ip = ip.Replace(".*." + arrIp[2] + "." + arrIp[3] + ",", "." + arrIp[1] + "." + arrIp[2] + "." + arrIp[3] + ",");
                if (!ip.Contains("," + HttpContext.Current.Request.UserHostAddress + ","))
                {
                    error = "当前IP地址不允许登录！";
                }
            }
            if (error == "" && Membership.ValidateUser(UserName, PassWord))
            {
                FormsAuthenticationTicket authTicket = new FormsAuthenticationTicket(1, UserName, DateTime.Now, DateTime.Now.AddYears(1), true, "");
                string ticket = FormsAuthentication.Encrypt(authTicket);
                data = "{\"cookieName\":\"" + FormsAuthentication.FormsCookieName + "\",\"cookieValue\":\"" + ticket + "\"}";
            }
            else if (error == "")
            {
                error = "用户名或密码错误！";
            }
            return "{\"data\":" + data + ",\"error\":\"" + error + "\"}";
        }

        [System.Web.Services.WebMethod()]
        public static string logout()
        {
            MembershipUser member = Membership.GetUser();
            if (member != null)
            {
                // GetUser() has just set LastActivityDate to now; moving it back by the online
                // window plus one minute (16 minutes for a 15-minute window) puts the user outside
                // the span used to count online users.
                member.LastActivityDate = member.LastActivityDate.Subtract(new TimeSpan(0, Membership.UserIsOnlineTimeWindow + 1, 0));
                Membership.UpdateUser(member);
            }
            FormsAuthentication.SignOut();
            // The cookie name is returned so the script client can delete its own copy of the
            // ticket.
            return "{\"data\":\"" + FormsAuthentication.FormsCookieName + "\",\"error\":\"\"}";
        }

        [System.Web.Services.WebMethod()]
        public static string log(string way)
        {
            // Logs a mobile login for the user identified by the request's auth cookie, with way
            // inserted into the message as given; the reply always reports success.
            Web.Lib.MyLog("应用日志", 0, "用户“" + HttpContext.Current.User.Identity.Name + "”通过手机" + way + "登录成功！", "", HttpContext.Current.Request.UserHostAddress, HttpContext.Current.User.Identity.Name);
            return "{\"data\":\"登录日志记录成功！\",\"error\":\"\"}";
        }
    }
}
