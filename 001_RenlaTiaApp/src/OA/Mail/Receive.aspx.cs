/*
 * Lists incoming mail from RenlaTia_Mail for the current user and applies bulk actions to checked
 * rows. The query admits rows where MyRule on Recipients holds for the user and the user's name is
 * not in the comma-separated RuleList, newest first. Marking read calls Lib.SetRule on RuleRead,
 * deleting calls it on RuleList, and archiving calls Lib.SaveAs into RenlaTia_MailSave; each
 * action then rebinds the grid. The pager dropdowns live in the grid's pager template and reach
 * the grid by climbing parents. getList serves a similar filtered list as JSON.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace RenlaTia.App.OA.Mail
{
    public partial class Receive : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            tbx_Keyword.Focus();
        }

        protected void Date1_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = DateTime.Today.AddYears(-1).ToShortDateString();
        }

        protected void Date2_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = DateTime.Today.ToShortDateString();
        }

        protected void ddlStatus_Init(object sender, EventArgs e)
        {
            ddlStatus.Items.Add(new ListItem("全部", "true"));
            // The item values are SQL conditions, not display codes. Wrapping RuleRead in commas
            // matches whole names only: a RuleRead of ann,bob becomes ,ann,bob, which LIKE %,bob,%
            // matches but %,bo,% does not. ISNULL makes a null RuleRead count as unread.
            ddlStatus.Items.Add(new ListItem("未读", "NOT ',' + ISNULL(RuleRead,'') + ',' LIKE '%," + User.Identity.Name.Replace("'", "''") + ",%'"));
            ddlStatus.Items.Add(new ListItem("已读", "',' + ISNULL(RuleRead,'') + ',' LIKE '%," + User.Identity.Name.Replace("'", "''") + ",%'"));
        }

        protected void SqlDataSource1_Init(object sender, EventArgs e)
        {
            // This applies the same comma-wrapping test to RuleList. ORDER BY is appended last, so
            // the markup command must end with conditions that this AND can extend.
            SqlDataSource1.SelectCommand += " AND " + Web.Lib.MyRule("Recipients", User.Identity.Name, 0) + " AND (',' + ISNULL(RuleList,'') + ',' NOT LIKE '%," + User.Identity.Name.Replace("'", "''") + ",%') ORDER BY SendTime Desc";
        }

        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The dropdown sits four levels below the GridView in the pager template. If that
            // nesting changes, the cast returns null.
            GridView GridView1 = ((DropDownList)sender).Parent.Parent.Parent.Parent as GridView;
            GridView1.PageSize = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }

        protected void ddlPageIndex_Init(object sender, EventArgs e)
        {
            DropDownList ddl = sender as DropDownList;
            GridView GridView1 = ddl.Parent.Parent.Parent.Parent as GridView;
            // There is one item per page, and the values are zero-based: a PageCount of 3 gives
            // values 0, 1 and 2, labelled page 1 of 3 through page 3 of 3.
            for (int i = 0; i < GridView1.PageCount; i++)
            {
                ddl.Items.Add(new ListItem("第" + (i + 1) + "页/共" + GridView1.PageCount + "页", i.ToString()));
            }
        }

        protected void ddlPageIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridView GridView1 = ((DropDownList)sender).Parent.Parent.Parent.Parent as GridView;
            GridView1.PageIndex = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }

        protected void GridView1_DataBound(object sender, EventArgs e)
        {
            // A separate Select counts every matching mail, not only the rows on the current page.
            lblTotal.Text = "当前有" + ((DataView)SqlDataSource1.Select(DataSourceSelectArguments.Empty)).Count + "封邮件";
            // This forces the pager to show even when everything fits on one page. The row check
            // means an empty grid is left alone.
            if (GridView1.Rows.Count > 0) GridView1.BottomPagerRow.Visible = true;
        }

        // 设置已读
        protected void lbtReadAll_Click(object sender, EventArgs e)
        {
            // Only rows on the current page are visited. DataKeys must carry both Id and Subject,
            // since both are read here.
            foreach (GridViewRow row in GridView1.Rows)
                if ((row.FindControl("cbxCheck") as CheckBox).Checked)
                {
                    int id = int.Parse(GridView1.DataKeys[row.RowIndex].Value.ToString());
                    Lib.SetRule("RenlaTia_Mail", "RuleRead", id, User.Identity.Name);
                    // 写入系统日志
                    Web.Lib.MyLog("应用日志", 1, "设置邮件“" + GridView1.DataKeys[row.RowIndex].Values["Subject"].ToString() + "”为已读", "", Request.UserHostAddress, User.Identity.Name);
                }
            GridView1.DataBind();
        }

        // 归档
        protected void lbtSaveAll_Click(object sender, EventArgs e)
        {
            foreach (GridViewRow row in GridView1.Rows)
                if ((row.FindControl("cbxCheck") as CheckBox).Checked)
                {
                    int id = int.Parse(GridView1.DataKeys[row.RowIndex].Value.ToString());
                    Lib.SaveAs("RenlaTia_Mail", "RenlaTia_MailSave", id, User.Identity.Name);
                }
            GridView1.DataBind();
        }

        // 删除
        protected void lbtDeleteAll_Click(object sender, EventArgs e)
        {
            foreach (GridViewRow row in GridView1.Rows)
                if ((row.FindControl("cbxCheck") as CheckBox).Checked)
                {
                    int id = int.Parse(GridView1.DataKeys[row.RowIndex].Value.ToString());
                    Lib.SetRule("RenlaTia_Mail", "RuleList", id, User.Identity.Name);
                }
            GridView1.DataBind();
        }

        [System.Web.Services.WebMethod]
        public static string getList(string date1, string date2, string search)
        {
            date1 = (date1 ?? "").Replace("'", "''");
            date2 = (date2 ?? "").Replace("'", "''");
            search = (search ?? "").Replace("'", "''");
            // Apostrophes are doubled before concatenation. DATEDIFF by day makes both bounds
            // whole, inclusive days, so a mail sent late on date2 still matches. An empty search
            // matches every subject. Style 120 formats sendTime as yyyy-mm-dd hh:mi:ss.
            string sqlcmd = "SELECT id, subject, CONVERT(VARCHAR(19),SendTime,120) AS sendTime FROM RenlaTia_Mail WHERE Censor = 1 AND DATEDIFF(day, '" + date1 + "', SendTime) >= 0 AND DATEDIFF(day, '" + date2 + "', SendTime) <= 0 AND Subject LIKE '%" + search + "%' AND " + Web.Lib.MyRule("Recipients", HttpContext.Current.User.Identity.Name, 0) + " AND NOT " + Web.Lib.MyRule("RuleList", HttpContext.Current.User.Identity.Name, 0) + " ORDER BY SendTime Desc";
            string data = Web.Lib.ToJson(Lib.GetTable(sqlcmd));
            return "{\"data\":" + data + ",\"error\":\"\"}";
        }

    }
}
