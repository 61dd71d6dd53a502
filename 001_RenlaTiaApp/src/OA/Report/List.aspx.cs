/*
 * Lists the current user's approved reports. On the server, GridView1 is bound through
 * SqlDataSource1, with page-size and page-index dropdowns in its pager row and a bulk delete of
 * ticked rows. The static getList page method returns the same kind of rows as JSON for a date
 * range and subject keyword. The date boxes default to one year back through today, and the hidden
 * Addresser field receives the user name.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Data.SqlClient;
using Web;

namespace RenlaTia.App.OA.Report
{
    public partial class List : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void Readonly_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Attributes["readonly"] = "true";
        }

        /// <summary>
        /// Today minus one year, shown in the server's short date format.
        /// </summary>
        protected void Date1_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = System.DateTime.Today.AddYears(-1).ToShortDateString();
        }

        protected void Date2_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = System.DateTime.Today.ToShortDateString();
        }

        protected void Addresser_Init(object sender, EventArgs e)
        {
            ((HiddenField)sender).Value = User.Identity.Name;
        }

        protected void CleanKeyword(object sender, EventArgs e)
        {
            tbx_Keyword.Text = "";
        }

        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            lbl_Total.Text = "当前有" + e.AffectedRows.ToString() + "个已建表单";
        }

        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Climbs four parents from the dropdown to reach the grid, so the dropdown must stay
            // at that depth inside the pager row.
            GridView GridView1 = ((DropDownList)sender).Parent.Parent.Parent.Parent as GridView;
            GridView1.PageSize = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }

        protected void ddlPageIndex_Init(object sender, EventArgs e)
        {
            DropDownList ddlPageIndex = sender as DropDownList;
            GridView GridView1 = ddlPageIndex.Parent.Parent.Parent.Parent as GridView;
            // One item per page, its value the zero-based index; PageCount 3 gives values "0", "1"
            // and "2".
            for (int i = 0; i < GridView1.PageCount; i++)
            {
                ddlPageIndex.Items.Add(new ListItem("第" + (i + 1) + "页/共" + GridView1.PageCount + "页", i.ToString()));//添加数据
            }
        }

        protected void ddlPageIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridView GridView1 = ((DropDownList)sender).Parent.Parent.Parent.Parent as GridView;
            GridView1.PageIndex = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }

        protected void GridView1_DataBound(object sender, EventArgs e)
        {
            if (GridView1.Rows.Count > 0)
            {
                // The pager row is shown whenever there are rows, so the dropdowns stay available
                // even when the grid would hide a one-page pager.
                GridView1.BottomPagerRow.Visible = true;
            }
        }

        protected void lbtDeleteAll_Click(object sender, EventArgs e)
        {
            foreach (GridViewRow Row in GridView1.Rows)
            {
                CheckBox cbx_Check = Row.FindControl("cbxCheck") as CheckBox;
                // Each ticked row is deleted by its own Delete call, with original_Id taken from
                // the row's data key.
                if (cbx_Check.Checked)
                {
                    int rowIndex = Row.RowIndex;
                    SqlDataSource1.DeleteParameters["original_Id"].DefaultValue = GridView1.DataKeys[rowIndex].Value.ToString();
                    SqlDataSource1.Delete();
                    // Subject must be one of GridView1's DataKeyNames for this lookup to work.
                    Lib.MyLog("应用日志", 1, "删除信息“" + GridView1.DataKeys[rowIndex].Values["Subject"].ToString() + "”成功", "", Request.UserHostAddress, User.Identity.Name);
                }
            }
        }

        [WebMethod]
        public static string getList(string date1, string date2, string search)
        {
            // Only the caller's rows with Censor = 1 are returned, and style 120 gives sendTime as
            // yyyy-mm-dd hh:mi:ss. Day-level differences make both date ends inclusive, so a
            // report sent any time on date2's day passes. An empty search gives LIKE '%%', which
            // matches every non-null subject.
            string sql = "SELECT id, subject, CONVERT(VARCHAR(19),SendTime,120) AS sendTime FROM RenlaTia_Report WHERE "
                + " Addresser = '" + SqlText(System.Web.HttpContext.Current.User.Identity.Name) + "'"
                + " AND Censor = 1"
                + " AND DATEDIFF(day, '" + SqlText(date1) + "', SendTime) >= 0 AND DATEDIFF(day, '" + SqlText(date2) + "', SendTime) <= 0"
                + " AND Subject LIKE '%" + SqlText(search) + "%'"
                + " ORDER BY SendTime Desc";
            string data = Web.Lib.ToJson(Web.Lib.GetTable(sql));
            return "{\"data\":" + data + ",\"error\":\"\"}";
        }

        private static string SqlText(string value)
        {
            // Doubles single quotes so the value stays inside its SQL literal; null becomes an
            // empty string.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
