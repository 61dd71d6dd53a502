/*
 * Lists the current user's pending report forms in a paged grid, and serves a JSON list of the
 * same forms filtered by date range and keyword for client script. At init, the grid's
 * SelectCommand from the markup is extended with recipient and not-yet-replied conditions. Its
 * Selected event fills the count label, and the pager dropdowns find the grid by walking up the
 * control tree. The web method builds its own SQL with the same recipient and reply exclusion, but
 * filters by send date and subject instead of RevertTime.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;

namespace RenlaTia.App.OA.Report
{
    public partial class Receive : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Defaults the start date to one year before today, so together with Date2_Init the range
        /// covers the past year.
        /// </summary>
        protected void Date1_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = DateTime.Today.AddYears(-1).ToShortDateString();
        }

        protected void Date2_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = DateTime.Today.ToShortDateString();
        }

        protected void SqlDataSource1_Init(object sender, EventArgs e)
        {
            // The markup's command must end in a WHERE clause, because this text starts with AND.
            // Rows whose comma-wrapped RuleWrite list contains ',user,' are dropped, so forms the
            // user has already replied to disappear: with RuleWrite 'a,b' and user b, ',a,b,'
            // matches '%,b,%'.
            SqlDataSource1.SelectCommand += " AND (DATEDIFF(day, getdate(), RevertTime) >= 0) AND " + Web.Lib.MyRule("Recipients", User.Identity.Name, 0) + " AND (',' + ISNULL(RuleWrite,'') + ',' NOT LIKE '%,' + @User + ',%') ORDER BY Id Desc";
            SqlDataSource1.SelectParameters.Add("User", User.Identity.Name);
        }

        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            // AffectedRows is the row count the select returned; the label reads as the number of
            // pending forms.
            lbl_Total.Text = "当前有" + e.AffectedRows.ToString() + "个待办表单";
        }

        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Four Parent steps lead from the dropdown to the GridView, so the dropdown must stay
            // at that depth in the pager template; otherwise the as cast yields null and the next
            // line throws.
            GridView myGridView = ((DropDownList)sender).Parent.Parent.Parent.Parent as GridView;
            myGridView.PageSize = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }

        protected void ddlPageIndex_Init(object sender, EventArgs e)
        {
            DropDownList ddl = sender as DropDownList;
            GridView myGridView = ddl.Parent.Parent.Parent.Parent as GridView;

            // Adds one item per page, with 1-based text and a 0-based value: with PageCount 3 the
            // values are 0, 1 and 2, which ddlPageIndex_SelectedIndexChanged assigns straight to
            // PageIndex.
            for (int i = 0; i < myGridView.PageCount; i++)
            {
                ddl.Items.Add(new ListItem("第" + (i + 1) + "页/共" + myGridView.PageCount + "页", i.ToString()));
            }
        }

        protected void ddlPageIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridView myGridView = ((DropDownList)sender).Parent.Parent.Parent.Parent as GridView;
            myGridView.PageIndex = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }

        protected void GridView1_DataBound(object sender, EventArgs e)
        {
            if (GridView1.Rows.Count > 0)
            {
                // The GridView hides its pager when all rows fit on one page; forcing it visible
                // keeps the page-size and page-index dropdowns reachable whenever rows exist.
                GridView1.BottomPagerRow.Visible = true;
            }
        }

        /// <summary>
        /// 获取指定范围内的表单列表
        /// </summary>
        /// <param name="date1">开始日期</param>
        /// <param name="date2">结束日期</param>
        /// <param name="search">搜索关键字</param>
        /// <returns></returns>
        [WebMethod]
        public static string getList(string date1, string date2, string search)
        {
            // Both DATEDIFF tests count whole days, so both end dates are included, and an empty
            // search gives LIKE '%%'. @p0 is the placeholder for the current user name, which is
            // passed to GetTable alongside the SQL.
            string sql = "SELECT id, subject, CONVERT(VARCHAR(19),SendTime,120) AS sendTime FROM RenlaTia_Report WHERE DATEDIFF(day, '" + SqlText(date1) + "', SendTime) >= 0 AND DATEDIFF(day, '" + SqlText(date2) + "', SendTime) <= 0 AND Subject LIKE '%" + SqlText(search) + "%' AND " + Web.Lib.MyRule("Recipients", HttpContext.Current.User.Identity.Name, 0) + " AND ',' + ISNULL(RuleWrite,'') + ',' NOT LIKE '%,' + @p0 + ',%' ORDER BY SendTime Desc";
            string data = Web.Lib.ToJson(Web.Lib.GetTable(sql, HttpContext.Current.User.Identity.Name));
            return "{\"data\":" + data + ",\"error\":\"\"}";
        }

        private static string SqlText(string value)
        {
            // Doubles single quotes so the value fits inside a quoted SQL literal, e.g. O'Neil
            // becomes O''Neil; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
