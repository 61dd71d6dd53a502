/*
 * Builds the OA desktop from up to four web parts (news, mail, affairs and projects), each placed
 * in WebPartManager1's left or right zone. Control_Load runs on every request and, for each part,
 * reads an app setting and the user's roles. A setting below 0, or a user with none of the part's
 * roles, removes the part; 0 lets the user close and minimise it, and 1 or more pins it open.
 * Parts are found by title through Control_Exist, so each title must stay unique and match the one
 * given at creation. The settings button only switches the manager into catalog mode.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace RenlaTia.App.OA
{
    public partial class OA : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on postbacks too, so setting or role changes take effect on the next request.
            Control_Load();
        }

        protected void Control_Load()
        {
            // Each part is looked up by title first, so one added on an earlier request is found
            // and adjusted instead of being added again.
            Control myCtl1 = null;
            WebPart myWebPart = null;
            //信息中心
            WebPart news = Control_Exist("信息中心");
            int DesktopNews = 0;
            // A missing setting leaves 0; a non-numeric one makes Convert.ToInt16 throw.
            if (System.Configuration.ConfigurationManager.AppSettings["DesktopNews"] != null)
            {
                DesktopNews = Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["DesktopNews"]);
            }
            if (DesktopNews >= 0)
            {
                // Any of the general OA roles or the news-specific roles shows the news part.
                if (this.User.IsInRole("Oa") || this.User.IsInRole("OaAdm") || this.User.IsInRole("OaAdmin") || this.User.IsInRole("OaNews") || this.User.IsInRole("OaNewsAdm") || this.User.IsInRole("OaNewsAdm") || this.User.IsInRole("OaNewsAdmin"))
                {
                    if (news == null)
                    {
                        // CreateWebPart needs the wrapped control to have an ID, so it is set
                        // first.
                        myCtl1 = this.LoadControl("News/NewsItem.ascx");
                        myCtl1.ID = "NewsItem";
                        myWebPart = WebPartManager1.CreateWebPart(myCtl1);
                        myWebPart.Title = "信息中心";
                        // At 1 or above the new part can be neither closed nor minimised;
                        // otherwise it keeps the web part defaults, which allow both.
                        if (DesktopNews >= 1)
                        {
                            myWebPart.AllowClose = false;
                            myWebPart.AllowMinimize = false;
                        }
                        // News goes first in the left zone; affairs follows at index 2, and mail
                        // and projects take the same places in the right zone.
                        WebPartManager1.AddWebPart(myWebPart, wpz_Left, 1);
                    }
                    else
                    {
                        // Flags on an existing part are reset on every load, so lowering the
                        // setting from 1 to 0 makes it closable again.
                        if (DesktopNews >= 1)
                        {
                            news.AllowClose = false;
                            news.AllowMinimize = false;
                        }
                        else
                        {
                            news.AllowClose = true;
                            news.AllowMinimize = true;
                        }
                    }
                }
                else if (news != null)
                {
                    // A user who holds none of the matching roles loses a part that was added
                    // before.
                    WebPartManager1.DeleteWebPart(news);
                }
            }
            else if (news != null)
            {
                // A negative setting removes the part for every user.
                WebPartManager1.DeleteWebPart(news);
            }

            //电子邮件
            WebPart mail = Control_Exist("电子邮件");
            // Same pattern as news, with the mail roles and the first place in the right zone.
            int DesktopMail = 0;
            if (System.Configuration.ConfigurationManager.AppSettings["DesktopMail"] != null)
            {
                DesktopMail = Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["DesktopMail"]);
            }
            if (DesktopMail >= 0)
            {
                if (this.User.IsInRole("Oa") || this.User.IsInRole("OaAdm") || this.User.IsInRole("OaAdmin") || this.User.IsInRole("OaMail") || this.User.IsInRole("OaMailAdm") || this.User.IsInRole("OaMailAdmin"))
                {
                    if (mail == null)
                    {
                        myCtl1 = this.LoadControl("Mail/MailItem.ascx");
                        myCtl1.ID = "MailItem";
                        myWebPart = WebPartManager1.CreateWebPart(myCtl1);
                        myWebPart.Title = "电子邮件";
                        if (DesktopMail >= 1)
                        {
                            myWebPart.AllowClose = false;
                            myWebPart.AllowMinimize = false;
                        }
                        WebPartManager1.AddWebPart(myWebPart, wpz_Right, 1);
                    }
                    else
                    {
                        if (DesktopMail >= 1)
                        {
                            mail.AllowClose = false;
                            mail.AllowMinimize = false;
                        }
                        else
                        {
                            mail.AllowClose = true;
                            mail.AllowMinimize = true;
                        }
                    }
                }
                else if (mail != null)
                {
                    WebPartManager1.DeleteWebPart(mail);
                }
            }
            else if (mail != null)
            {
                WebPartManager1.DeleteWebPart(mail);
            }

            //事务管理
            WebPart affair = Control_Exist("事务管理");
            // Same pattern with the affair roles, second in the left zone.
            int DesktopAffair = 0;
            if (System.Configuration.ConfigurationManager.AppSettings["DesktopAffair"] != null)
            {
                DesktopAffair = Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["DesktopAffair"]);
            }
            if (DesktopAffair >= 0)
            {
                if (this.User.IsInRole("Oa") || this.User.IsInRole("OaAdm") || this.User.IsInRole("OaAdmin") || this.User.IsInRole("OaAffair") || this.User.IsInRole("OaAffairAdm") || this.User.IsInRole("OaAffairAdmin"))
                {
                    if (affair == null)
                    {
                        myCtl1 = this.LoadControl("Affair/AffairItem.ascx");
                        myCtl1.ID = "AffairItem";
                        myWebPart = WebPartManager1.CreateWebPart(myCtl1);
                        myWebPart.Title = "事务管理";
                        if (DesktopAffair >= 1)
                        {
                            myWebPart.AllowClose = false;
                            myWebPart.AllowMinimize = false;
                        }
                        WebPartManager1.AddWebPart(myWebPart, wpz_Left, 2);
                    }
                    else
                    {
                        if (DesktopAffair >= 1)
                        {
                            affair.AllowClose = false;
                            affair.AllowMinimize = false;
                        }
                        else
                        {
                            affair.AllowClose = true;
                            affair.AllowMinimize = true;
                        }
                    }
                }
                else if (affair != null)
                {
                    WebPartManager1.DeleteWebPart(affair);
                }
            }
            else if (affair != null)
            {
                WebPartManager1.DeleteWebPart(affair);
            }

            //项目管理
            WebPart report = Control_Exist("项目管理");
            // Same pattern with the report roles under the title 项目管理, second in the right zone.
            int DesktopReport = 0;
            if (System.Configuration.ConfigurationManager.AppSettings["DesktopReport"] != null)
            {
                DesktopReport = Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["DesktopReport"]);
            }
            if (DesktopReport >= 0)
            {
                if (this.User.IsInRole("Oa") || this.User.IsInRole("OaAdm") || this.User.IsInRole("OaAdmin") || this.User.IsInRole("OaReport") || this.User.IsInRole("OaReportAdm") || this.User.IsInRole("OaReportAdmin"))
                {
                    if (report == null)
                    {
                        myCtl1 = this.LoadControl("Report/ReportItem.ascx");
                        myCtl1.ID = "ReportItem";
                        myWebPart = WebPartManager1.CreateWebPart(myCtl1);
                        myWebPart.Title = "项目管理";
                        if (DesktopReport >= 1)
                        {
                            myWebPart.AllowClose = false;
                            myWebPart.AllowMinimize = false;
                        }
                        WebPartManager1.AddWebPart(myWebPart, wpz_Right, 2);
                    }
                    else
                    {
                        if (DesktopReport >= 1)
                        {
                            report.AllowClose = false;
                            report.AllowMinimize = false;
                        }
                        else
                        {
                            report.AllowClose = true;
                            report.AllowMinimize = true;
                        }
                    }
                }
                else if (report != null)
                {
                    WebPartManager1.DeleteWebPart(report);
                }
            }
            else if (report != null)
            {
                WebPartManager1.DeleteWebPart(report);
            }
        }

        /// <summary>
        /// Returns the first web part whose Title equals the argument, or null when none does.
        /// </summary>
        protected WebPart Control_Exist(string Title)
        {
            WebPart myWebPart = null;
            foreach (WebPart WP in WebPartManager1.WebParts)
            {
                if (WP.Title == Title)
                {
                    myWebPart = WP;
                    break;
                }
            }
            return myWebPart;
        }

        protected void ibtDesktopSet_Click(object sender, ImageClickEventArgs e)
        {
            // Catalog mode shows CatalogZone1, where the page catalog lists parts the user closed
            // so they can be added back.
            WebPartManager1.DisplayMode = WebPartManager.CatalogDisplayMode;
        }
    }
}
