/*
 * Answers a page-method call with up to 20 approved news items the current user may read, newest
 * Id first, as JSON of the form {"data":[...],"error":""}. The query is built as text. An optional
 * timestamp keeps only items sent or replied after it, the DesktopNews setting can limit items to
 * recent months, and Lib.MyRule adds a read condition on the news kind. Items whose RuleList or
 * RuleRead already contain the user's name are left out.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Web.Services;//增加服务引用
using Web;

namespace RenlaTia.App.OA.News
{
    public partial class News : System.Web.UI.Page
    {
        [WebMethod]
        public static string getList(string timestamp)
        {
            // SendTime in style 110 cut to five characters gives month-day only, and each row
            // carries the server time as timestamp.
            string sql = "SELECT TOP 20 RenlaTia_News.Id, RenlaTia_News.Subject, RenlaTia_News.AddresserText, CONVERT(VARCHAR(5),RenlaTia_News.SendTime,110) AS SendTime, getdate() AS timestamp "
                + "FROM RenlaTia_News INNER JOIN "
                + "RenlaTia_NewsKind ON RenlaTia_News.Kind = RenlaTia_NewsKind.Code "
                + "WHERE (RenlaTia_News.Censor = 1) AND (RenlaTia_News.Subject IS NOT NULL)";
            if (timestamp != "")
            {
                // A positive second difference means strictly later than the timestamp.
                sql += " AND (DATEDIFF([second], '" + SqlText(timestamp) + "', SendTime) > 0 OR DATEDIFF([second], '" + SqlText(timestamp) + "', RevertTime) > 0)";
            }
            int months = 0;
            if (ConfigurationManager.AppSettings["DesktopNews"] != null)
            {
                months = Convert.ToInt16(ConfigurationManager.AppSettings["DesktopNews"]);
            }
            // 0, which is also the value when the setting is absent, means no age limit; 3 keeps
            // items whose SendTime plus three months has not yet passed.
            if (months == 0)
            {
                // The name is matched wrapped in commas, so a list such as ",u1,u2," excludes u2
                // but not u.
                sql += " AND " + Lib.MyRule("RenlaTia_NewsKind.RuleRead", System.Web.HttpContext.Current.User.Identity.Name, 1)
                    + " AND (ISNULL(RenlaTia_News.RuleList,'') NOT LIKE '%," + SqlText(System.Web.HttpContext.Current.User.Identity.Name) + ",%')"
                    + " AND (ISNULL(RenlaTia_News.RuleRead,'') NOT LIKE '%," + SqlText(System.Web.HttpContext.Current.User.Identity.Name) + ",%')"
                    + " ORDER BY RenlaTia_News.Id Desc";
            }
            else
            {
                sql += " AND (DATEADD(month," + months + ",RenlaTia_News.SendTime) >= getdate()) AND " + Lib.MyRule("RenlaTia_NewsKind.RuleRead", System.Web.HttpContext.Current.User.Identity.Name, 1)
                    + " AND (ISNULL(RenlaTia_News.RuleList,'') NOT LIKE '%," + SqlText(System.Web.HttpContext.Current.User.Identity.Name) + ",%')"
                    + " AND (ISNULL(RenlaTia_News.RuleRead,'') NOT LIKE '%," + SqlText(System.Web.HttpContext.Current.User.Identity.Name) + ",%')"
                    + " ORDER BY RenlaTia_News.Id Desc";
            }
            string data = Lib.ToJson(Web.Lib.GetTable(sql));
            return "{\"data\":" + data + ",\"error\":\"\"}";
        }

        private static string SqlText(string value)
        {
            // Doubles single quotes so a value stays inside its SQL literal; null becomes an empty
            // string.
            return value == null ? "" : value.Replace("'", "''");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
