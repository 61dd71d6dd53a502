/*
 * Lists the affairs the signed-in user has sent. A GridView is bound to SqlDataSource1 with
 * date-range and keyword search, and pager dropdowns set the page size and jump to a page. Checked
 * rows can be deleted in one batch. The getList page method returns the same user's censored
 * affairs between two dates as JSON, leaving out team 9999.
 */
#region Using

using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Security.Cryptography;

#endregion

namespace RenlaTia.App.OA.Affair
{
    public partial class List : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            tbx_Keyword.Focus();
            // ddl_Kind is bound only on the first load, so its selection survives postbacks.
            if (!IsPostBack)
            {
                ddl_Kind.DataBind();
            }
        }

        #region 搜索条件

        /// <summary>
        /// The default search range runs from one year ago to today.
        /// </summary>
        protected void Date1_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = DateTime.Today.AddYears(-1).ToShortDateString();
        }

        protected void Date2_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = DateTime.Today.ToShortDateString();
        }

        protected void CleanKeyword(object sender, EventArgs e)
        {
            tbx_Keyword.Text = "";
        }

        #endregion

        /// <summary>
        /// Fills the hidden field with the signed-in user name on every init.
        /// </summary>
        protected void Addresser_Init(object sender, EventArgs e)
        {
            ((HiddenField)sender).Value = User.Identity.Name;
        }

        /// <summary>
        /// 数据返回统计结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            lbl_Total.Text = "当前有" + e.AffectedRows.ToString() + "件已建事务";
        }

        /// <summary>
        /// 选择分页数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The dropdown sits four levels below the GridView inside its pager template. Changing
            // that nesting breaks these casts.
            GridView gv = (GridView)((DropDownList)sender).Parent.Parent.Parent.Parent;
            gv.PageSize = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }

        /// <summary>
        /// 生成跳转页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlPageIndex_Init(object sender, EventArgs e)
        {
            DropDownList ddl = sender as DropDownList;
            GridView gv = (GridView)ddl.Parent.Parent.Parent.Parent;
            // Values are 0-based page indices and labels are 1-based. With PageCount 3 the values
            // are 0, 1 and 2, labelled page 1 to page 3 of 3.
            for (int i = 0; i < gv.PageCount; i++)
            {
                ddl.Items.Add(new ListItem("第" + (i + 1) + "页/共" + gv.PageCount + "页", i.ToString()));
            }
        }

        /// <summary>
        /// 选择跳转页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void ddlPageIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridView gv = (GridView)((DropDownList)sender).Parent.Parent.Parent.Parent;
            gv.PageIndex = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }

        /// <summary>
        /// 数据返回绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void GridView1_DataBound(object sender, EventArgs e)
        {
            // The pager row is forced visible whenever any row is shown, even with a single page,
            // so the page-size dropdown stays reachable.
            if (GridView1.Rows.Count > 0)
            {
                GridView1.BottomPagerRow.Visible = true;
            }
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void lbtDeleteAll_Click(object sender, EventArgs e)
        {
            // Each checked row is deleted separately: its key becomes the original_Id default,
            // Delete runs, and the Subject data key is logged.
            foreach (GridViewRow rows in GridView1.Rows)
            {
                if ((rows.FindControl("cbxCheck") as CheckBox).Checked)
                {
                    int index = rows.RowIndex;
                    SqlDataSource1.DeleteParameters["original_Id"].DefaultValue =
                        GridView1.DataKeys[index].Value.ToString();
                    SqlDataSource1.Delete();
                    Web.Lib.MyLog("应用日志", 1, "删除事务“" + GridView1.DataKeys[index].Values["Subject"].ToString() + "”成功", "", Request.UserHostAddress, User.Identity.Name);
                }
            }
        }

        //线性表
        [System.Web.Services.WebMethod]
        public static string getList(string date1, string date2, string search)
        {
            // date1, date2 and search are quoted into the SQL after SqlText doubles their single
            // quotes. The user name is bound as @p0 by GetTable. Comparing with DATEDIFF in days
            // makes both ends inclusive, so an affair sent at any time on date2 is still listed.
            string sql = "SELECT id, subject, CONVERT(VARCHAR(19),SendTime,120) AS sendTime FROM RenlaTia_Affair WHERE Team <> '9999' AND Addresser = @p0 AND Censor = 1 AND DATEDIFF(day, '" + SqlText(date1) + "', SendTime) >= 0 AND DATEDIFF(day, '" + SqlText(date2) + "', SendTime) <= 0 AND Subject LIKE '%" + SqlText(search) + "%' ORDER BY SendTime Desc";
            string json = Web.Lib.ToJson(Web.Lib.GetTable(sql, System.Web.HttpContext.Current.User.Identity.Name));
            return "{\"data\":" + json + ",\"error\":\"\"}";
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string SqlText(string value)
        {
            // Null stays null. a'b becomes a''b, which SQL reads back as a'b inside a quoted
            // literal.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
