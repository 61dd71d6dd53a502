/*
 * Desktop widget listing the affairs the signed-in user has not yet read. The heading comes from
 * the applications table, and at init the data source query gets three extra filters: an unread
 * check, a recipients rule and an optional age limit. The number of rows the select returns is
 * shown as the total.
 */
#region Using

using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;

#endregion


namespace RenlaTia.App.OA.Affair
{
    public partial class AffairItem : UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        { }
        protected void lblTitle_Init(object sender, EventArgs e)
        {
            // The heading text is the Name of the application row whose code is OaAffair, so
            // renaming that row changes the heading.
            lblTitle.Text = Web.Lib.GetField("system_Applications", "Name", "Code = 'OaAffair'");
        }
        protected void SqlDataSource1_Init(object sender, EventArgs e)
        {
            // 0 means no age limit. A DesktopAffair app setting overrides it, and Convert.ToInt16
            // throws if that setting is not a number.
            int month = 0;
            if (ConfigurationManager.AppSettings["DesktopAffair"] != null)
            {
                month = Convert.ToInt16(ConfigurationManager.AppSettings["DesktopAffair"]);
            }
            // Both sides of the RuleRead test are wrapped in commas so a name only matches a whole
            // list entry. For example, user li is found in ",wang,li," but not in ",lim,", so the
            // affair is excluded only in the first case.
            SqlDataSource1.SelectParameters.Add("UserName", System.Web.HttpContext.Current.User.Identity.Name);
            if (month == 0)
            {
                SqlDataSource1.SelectCommand += " AND ',' + ISNULL(RuleRead,'') + ',' NOT LIKE '%,' + @UserName + ',%' AND " + Web.Lib.MyRule("Recipients", this.Page.User.Identity.Name, 0) + " ORDER BY Id Desc";
            }
            else
            {
                // With month = 3, a row is kept only while SendTime plus three months is still at
                // or after the current time.
                SqlDataSource1.SelectCommand += " AND ',' + ISNULL(RuleRead,'') + ',' NOT LIKE '%,' + @UserName + ',%' AND (DATEADD(month," + month + ",RenlaTia_Affair.SendTime) >= getdate()) AND " + Web.Lib.MyRule("Recipients", this.Page.User.Identity.Name, 0) + " ORDER BY Id Desc";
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
                // The two handlers swap the CSS class on hover, only for data rows and not for
                // header or pager rows.
                e.Row.Attributes.Add("onmouseover", "this.className='grid_foot'");
                e.Row.Attributes.Add("onmouseout", "this.className='grid_body'");
            }
        }
    }
}
