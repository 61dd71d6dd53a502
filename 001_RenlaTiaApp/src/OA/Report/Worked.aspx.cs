/*
 * Code-behind for the page listing report forms the current user has already handled. It has a
 * date range, a keyword, paging controls and bulk delete on a GridView. The getList page method
 * returns the same kind of list as JSON for client-side use.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using Common;

namespace RenlaTia.App.OA.Report {
    public partial class Worked : System.Web.UI.Page {
        /// <summary>
        /// Marks the text box read-only in the rendered HTML while the control itself stays a
        /// normal TextBox.
        /// </summary>
        protected void Readonly_Init(object sender, EventArgs e) {
            ((TextBox)sender).Attributes["readonly"] = "true";
        }
        /// <summary>
        /// The default range starts one year back and ends today.
        /// </summary>
        protected void Date1_Init(object sender, EventArgs e) {
            ((TextBox)sender).Text = DateTime.Today.AddYears(-1).ToShortDateString();
        }
        protected void Date2_Init(object sender, EventArgs e) {
            ((TextBox)sender).Text = DateTime.Today.ToShortDateString();
        }
        protected void UserName_Init(object sender, EventArgs e) {
            ((HiddenField)sender).Value = User.Identity.Name;
        }
        protected void CleanKeyword(object sender, EventArgs e) {
            tbx_Keyword.Text = "";
        }
        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e) {
            lbl_Total.Text = "当前有" + e.AffectedRows.ToString() + "个已办表单";
        }
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e) {
            // The pager drop-down is nested four levels under the GridView; this walk depends on
            // that template layout.
            GridView gv = ((DropDownList)sender).Parent.Parent.Parent.Parent as GridView;
            gv.PageSize = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }
        protected void ddlPageIndex_Init(object sender, EventArgs e) {
            DropDownList ddlPageIndex = sender as DropDownList;
            GridView gv = ddlPageIndex.Parent.Parent.Parent.Parent as GridView;
            for (int i = 0; i < gv.PageCount; i++) {
                // Values are zero-based page indexes and the text is one-based, for example 0
                // shows as page 1 of the total.
                ddlPageIndex.Items.Add(new ListItem("第" + (i + 1) + "页/共" + gv.PageCount + "页", i.ToString()));
            }
        }
        protected void ddlPageIndex_SelectedIndexChanged(object sender, EventArgs e) {
            GridView gv = ((DropDownList)sender).Parent.Parent.Parent.Parent as GridView;
            gv.PageIndex = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }
        protected void GridView1_DataBound(object sender, EventArgs e) {
            if (GridView1.Rows.Count > 0) {
                // The pager stays visible even for a single page of results.
                GridView1.BottomPagerRow.Visible = true;
            }
        }
        protected void lbtDeleteAll_Click(object sender, EventArgs e) {
            foreach (GridViewRow myrow in GridView1.Rows) {
                if(((CheckBox)myrow.FindControl("cbxCheck")).Checked) {
                    var i = myrow.RowIndex;
                    // The parameter is set per checked row before Delete runs. Subject must be
                    // among the grid's data keys for the log line.
                    SqlDataSource1.DeleteParameters["original_Id"].DefaultValue = GridView1.DataKeys[i].Value.ToString();
                    SqlDataSource1.Delete();
                    Web.Lib.MyLog("应用日志", 1, "删除信息“" + GridView1.DataKeys[i].Values["Subject"].ToString() + "”成功", "", Request.UserHostAddress, User.Identity.Name);
                }
            }
        }
        [WebMethod]
        public static string getList(string date1, string date2, string search) {
            date1 = (date1 ?? "").Replace("'", "''");
            date2 = (date2 ?? "").Replace("'", "''");
            search = (search ?? "").Replace("'", "''");
            // The DATEDIFF tests compare whole days, so both end dates are inclusive. Memo must
            // contain the login name in double quotes, and the MyRule condition on Recipients must
            // also hold. The newest SendTime comes first.
            string sql = "SELECT id, subject, CONVERT(VARCHAR(19),SendTime,120) AS sendTime FROM RenlaTia_Report WHERE DATEDIFF(day, '" + date1 + "', SendTime) >= 0 AND DATEDIFF(day, '" + date2 + "', SendTime) <= 0 AND Memo LIKE '%\"" + HttpContext.Current.User.Identity.Name.Replace("'", "''") + "\"%' AND Subject LIKE '%" + search + "%' AND " + Web.Lib.MyRule("Recipients", HttpContext.Current.User.Identity.Name, 0) + " ORDER BY SendTime Desc";
            string data = Web.Lib.ToJson(Lib.GetTable(sql));
            return "{\"data\":" + data + ",\"error\":\"\"}";
        }
    }
}
