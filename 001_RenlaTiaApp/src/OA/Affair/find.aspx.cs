/*
 * Lists affairs the signed-in user sent that have Team '9999' and Censor equal to 1, narrowed by a
 * send-date range and a subject keyword. Page events set the form to a window from one year ago to
 * today. The grid's pager dropdowns reach the GridView by walking four parents up. The static
 * getList web method builds its query from the caller's login name and its three arguments, each
 * passed through SqlText, and wraps the table JSON as {"data":...,"error":""}.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Services;

namespace RenlaTia.App.OA.Affair
{
    public class Find : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected SqlDataSource SqlDataSource1;
        protected HiddenField Addresser;
        protected Label lbl_Total;
        protected TextBox Date1;
        protected TextBox Date2;
        protected DropDownList ddl_Kind;
        protected Label Label13;
        protected TextBox tbx_Keyword;
        protected Button btnSearch;
        protected GridView GridView1;

        protected void Page_Load(object sender, EventArgs e)
        {
            tbx_Keyword.Focus();

            // The kind list is bound only on the first request; postbacks keep its items and
            // selection from view state.
            if (!IsPostBack)
            {
                ddl_Kind.DataBind();
            }
        }
        /// <summary>
        /// Posted form values are loaded after Init, so this one-year-back default only shows on
        /// the first request and never overwrites a date the user entered.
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

        protected void Addresser_Init(object sender, EventArgs e)
        {
            ((HiddenField)sender).Value = User.Identity.Name;
        }

        /* SqlDataSource 事件处理 */
        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            lbl_Total.Text = "当前有" + e.AffectedRows.ToString() + "件办毕事务";
        }

        /* 系统自带分页控件相关处理 */
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The dropdown sits four levels beneath the GridView in the pager template, so a
            // change in that nesting breaks this cast.
            GridView gv = (GridView)((DropDownList)sender).Parent.Parent.Parent.Parent;
            gv.PageSize = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }
        protected void ddlPageIndex_Init(object sender, EventArgs e)
        {
            DropDownList ddl = sender as DropDownList;
            GridView gv = (GridView)(ddl.Parent.Parent.Parent.Parent);

            for (int i = 0; i < gv.PageCount; i++)
            {
                // The text shows the one-based page and the total, and the value holds the
                // zero-based index; with PageCount 3 the values are 0, 1 and 2.
                ddl.Items.Add(new ListItem("第" + (i + 1) + "页/共" + gv.PageCount + "页", i.ToString()));
            }
        }
        protected void ddlPageIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridView gv = (GridView)((DropDownList)sender).Parent.Parent.Parent.Parent;
            gv.PageIndex = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }

        protected void GridView1_DataBound(object sender, EventArgs e)
        {
            // When rows were bound, the bottom pager row is forced visible so its dropdowns stay
            // usable; with no rows it is left as the grid set it.
            if (GridView1.Rows.Count > 0)
            {
                GridView1.BottomPagerRow.Visible = true;
            }
        }

        #region 自定义方法
        [WebMethod]
        public static string getList(string date1, string date2, string search)
        {
            // Both DATEDIFF checks compare whole days, so a row sent any time on date1 or on date2
            // is included. A null search becomes an empty string here, giving LIKE '%%', which
            // matches every non-null subject.
            string sql = "SELECT id, subject, CONVERT(VARCHAR(19),SendTime,120) AS sendTime FROM RenlaTia_Affair WHERE Team = '9999' AND Addresser = '" + SqlText(HttpContext.Current.User.Identity.Name) + "' AND Censor = 1 AND DATEDIFF(day, '" + SqlText(date1) + "', SendTime) >= 0 AND DATEDIFF(day, '" + SqlText(date2) + "', SendTime) <= 0 AND Subject LIKE '%" + SqlText(search) + "%' ORDER BY SendTime Desc";//办毕待归档
            string data = Web.Lib.ToJson(Lib.GetTable(sql));
            return "{\"data\":" + data + ",\"error\":\"\"}";
        }

        /* SQL 字符串转义 */
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
