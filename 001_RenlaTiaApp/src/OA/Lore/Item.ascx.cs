/*
 * User control listing Lore items for the current user. On Init it appends read-permission and
 * recipient filters, an optional age limit and a newest-first order to the data source's SELECT
 * text. When the query runs, it shows the row count.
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
using Web;

namespace RenlaTia.App.OA.Lore
{
    public partial class LoreItem : System.Web.UI.UserControl
    {
        protected Label Lore;
        protected Label lbl_Total;
        protected ImageButton ImageButton1;
        protected Panel Panel1;
        protected SqlDataSource SqlDataSource1;
        protected GridView GridView1;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void SqlDataSource1_Init(object sender, EventArgs e)
        {
            // The "DesktopNews" app setting is read as a number of months. The value 2 turns off
            // the age filter. If the setting is missing, month stays 0, so only rows whose
            // SendTime is not earlier than the current time pass the DATEADD test.
            int month = 0;
            if (System.Configuration.ConfigurationManager.AppSettings["DesktopNews"] != null)
            {
                month = Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["DesktopNews"]);
            }
            if(month == 2)
            {
                // The user name is wrapped in commas, so a row is excluded only when the name
                // appears as a whole entry of a comma-delimited RuleList or RuleRead. Quotes in
                // the name are doubled for the SQL literal.
                SqlDataSource1.SelectCommand += " AND " + Web.Lib.MyRule("Recipients", this.Page.User.Identity.Name, 2) + " AND (ISNULL(RuleList,'') NOT LIKE '%," + this.Page.User.Identity.Name.Replace("'", "''") + ",%') AND (ISNULL(RuleRead,'') NOT LIKE '%," + this.Page.User.Identity.Name.Replace("'", "''") + ",%') ORDER BY Id Desc";
            }
            else
            {
                SqlDataSource1.SelectCommand += " AND (DATEADD(month," + month + ",RenlaTia_Lore.SendTime) >= getdate()) AND " + Web.Lib.MyRule("Recipients", this.Page.User.Identity.Name, 2) + " AND (ISNULL(RuleList,'') NOT LIKE '%," + this.Page.User.Identity.Name.Replace("'", "''") + ",%') AND (ISNULL(RuleRead,'') NOT LIKE '%," + this.Page.User.Identity.Name.Replace("'", "''") + ",%') ORDER BY Id Desc";
            }
        }
        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            // AffectedRows is the number of rows the SELECT returned, shown as the total.
            lbl_Total.Text = e.AffectedRows.ToString();
        }
    }
}
