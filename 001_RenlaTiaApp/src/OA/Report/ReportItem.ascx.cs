/*
 * Desktop panel listing forms the current user has received and not yet answered, with the
 * application's name as its title and the row count beside it. At init, the markup's command on
 * SqlDataSource1 is extended with the same conditions as Report.getList, including the optional
 * DesktopReport month window, and the Selected event writes the count.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace RenlaTia.App.OA.Report
{
    public partial class ReportItem : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void lblTitle_Init(object sender, EventArgs e)
        {
            // Takes the title from the Name column of the system_Applications row whose Code is
            // 'OaReport'.
            lblTitle.Text = Web.Lib.GetField("system_Applications", "Name", "Code = 'OaReport'");
        }

        protected void SqlDataSource1_Init(object sender, EventArgs e)
        {
            // The @User parameter feeds the reply exclusion appended below, which drops forms
            // whose RuleWrite list already holds the user.
            SqlDataSource1.SelectParameters.Add("User", this.Page.User.Identity.Name);
            int month = 0;
            if (System.Configuration.ConfigurationManager.AppSettings["DesktopReport"] != null)
            {
                // Convert.ToInt16 throws on a setting that is not a whole number; zero or no
                // setting means no send-date window.
                month = Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["DesktopReport"]);
            }
            if (month == 0)
            {
                SqlDataSource1.SelectCommand += " AND (DATEDIFF(day, getdate(), RevertTime) >= 0) AND " + Web.Lib.MyRule("Recipients", this.Page.User.Identity.Name, 0) + " AND (',' + ISNULL(RuleWrite,'') + ',' NOT LIKE '%,' + @User + ',%') ORDER BY Id Desc";
            }
            else
            {
                // With month 2, only forms whose SendTime plus two months is still at or after now
                // are kept.
                SqlDataSource1.SelectCommand += " AND (DATEADD(month," + month + ",RenlaTia_Report.SendTime) >= getdate()) AND(DATEDIFF(day, getdate(), RevertTime) >= 0) AND " + Web.Lib.MyRule("Recipients", this.Page.User.Identity.Name, 0) + " AND (',' + ISNULL(RuleWrite,'') + ',' NOT LIKE '%,' + @User + ',%') ORDER BY Id Desc";
            }
        }

        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            lblTotal.Text = e.AffectedRows.ToString();
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Swaps CSS classes on hover for data rows only; header, footer and pager rows
                // keep their styling.
                e.Row.Attributes.Add("onmouseover", "this.className='grid_foot'");
                e.Row.Attributes.Add("onmouseout", "this.className='grid_body'");
            }
        }
    }
}
