/*
 * Returns as JSON up to twenty report forms the current user still has to answer, for client
 * script that polls. The first call passes an empty timestamp; later calls pass a time and get
 * only forms sent after it. When the DesktopReport app setting holds a nonzero number of months,
 * results are further limited to forms sent within that window.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;

namespace RenlaTia.App.OA.Report
{
    public partial class Report : System.Web.UI.Page
    {
        /// <summary>
        /// 获得已经发布的表单
        /// </summary>
        /// <param name="timestamp">时间</param>
        /// <returns></returns>
        [WebMethod]
        public static string getList(string timestamp)
        {
            // getdate() goes out with every row as timestamp, giving the client a server time it
            // can send back on the next call.
            string sql = "SELECT TOP 20 Id, Team,Subject, AddresserText, CONVERT(VARCHAR(5),SendTime,110) AS SendTime, getdate() AS timestamp " +
                         "FROM RenlaTia_Report " +
                         "WHERE  Id > 0";
            //timestamp为空为首次
            if (timestamp != "")
            {
                // Keeps only forms sent more than one second after the given time.
                sql += " AND DATEDIFF([second], '" + SqlText(timestamp) + "', SendTime) > 0";
            }

            int month = 0;
            if (System.Configuration.ConfigurationManager.AppSettings["DesktopReport"] != null)
            {
                // Convert.ToInt16 throws when the setting is not a whole number within Int16
                // range.
                month = Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["DesktopReport"]);
            }
            // A zero or missing setting applies no send-date window.
            if (month == 0)
            {
                sql += " AND (DATEDIFF(day, getdate(), RevertTime) >= 0) AND " + Web.Lib.MyRule("Recipients", HttpContext.Current.User.Identity.Name, 0) + " AND (',' + ISNULL(RuleWrite,'') + ',' NOT LIKE '%,' + @p0 + ',%') ORDER BY Id Desc";
            }
            else
            {
                // With month 3, DATEADD(month,3,SendTime) >= getdate() keeps only forms sent
                // within the last three months.
                sql += " AND (DATEADD(month," + month + ",RenlaTia_Report.SendTime) >= getdate()) AND(DATEDIFF(day, getdate(), RevertTime) >= 0) AND " + Web.Lib.MyRule("Recipients", HttpContext.Current.User.Identity.Name, 0) + " AND (',' + ISNULL(RuleWrite,'') + ',' NOT LIKE '%,' + @p0 + ',%') ORDER BY Id Desc";
            }

            string data = Web.Lib.ToJson(Web.Lib.GetTable(sql, HttpContext.Current.User.Identity.Name));
            return "{\"data\":" + data + ",\"error\":\"\"}";
        }

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
