/*
 * Lists archived mail in RenlaTia_MailSave for the current user and deletes checked rows through
 * SqlDataSource1. The date range defaults to the last two years, and the Addresser hidden field is
 * filled with the user's name. The data source's Selected event writes the total count. getList
 * serves the same kind of filtered list as JSON, but without the RuleList exclusion the inbox
 * uses.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace RenlaTia.App.OA.Mail
{
    public partial class Save : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            tbx_Keyword.Focus();
        }

        protected void Date1_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = DateTime.Today.AddYears(-2).ToShortDateString();
        }

        protected void Date2_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = DateTime.Today.ToShortDateString();
        }

        protected void Addresser_Init(object sender, EventArgs e)
        {
            ((HiddenField)sender).Value = User.Identity.Name;
        }

        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            // On a select, AffectedRows is the number of rows returned, so the total covers all
            // pages, not just the visible one.
            lbl_Total.Text = "当前有" + e.AffectedRows.ToString() + "封归档邮件";
        }

        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Four Parent hops reach the GridView from its pager template, so that depth has to
            // match the markup.
            GridView GridView1 = ((DropDownList)sender).Parent.Parent.Parent.Parent as GridView;
            GridView1.PageSize = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }

        protected void ddlPageIndex_Init(object sender, EventArgs e)
        {
            DropDownList ddl = sender as DropDownList;
            GridView GridView1 = ddl.Parent.Parent.Parent.Parent as GridView;
            // The values are zero-based page indexes, which ddlPageIndex_SelectedIndexChanged
            // assigns to PageIndex.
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
            // This keeps the pager shown even for a single page, but only when rows exist.
            if (GridView1.Rows.Count > 0) GridView1.BottomPagerRow.Visible = true;
        }

        // 删除
        protected void lbtDeleteAll_Click(object sender, EventArgs e)
        {
            foreach (GridViewRow row in GridView1.Rows)
            {
                CheckBox cbx = row.FindControl("cbxCheck") as CheckBox;
                if (cbx.Checked)
                {
                    int Index = row.RowIndex;
                    // The markup's original_Id delete parameter is overwritten for each checked
                    // row, and Delete runs once per row. The logged Subject comes from DataKeys,
                    // so Subject must stay in DataKeyNames.
                    SqlDataSource1.DeleteParameters["original_Id"].DefaultValue = GridView1.DataKeys[Index].Value.ToString();
                    SqlDataSource1.Delete();
                    // 写入系统日志
                    Web.Lib.MyLog("应用日志", 1, "删除邮件“" + GridView1.DataKeys[Index].Values["Subject"].ToString() + "”成功", "", Request.UserHostAddress, User.Identity.Name);
                }
            }
        }

        [System.Web.Services.WebMethod]
        public static string getList(string date1, string date2, string search)
        {
            date1 = (date1 ?? "").Replace("'", "''");
            date2 = (date2 ?? "").Replace("'", "''");
            search = (search ?? "").Replace("'", "''");
            // This uses the same filters as the inbox list, but over RenlaTia_MailSave and without
            // the RuleList check.
            string sqlcmd = "SELECT id, subject, CONVERT(VARCHAR(19),SendTime,120) AS sendTime FROM RenlaTia_MailSave WHERE Censor = 1 AND DATEDIFF(day, '" + date1 + "', SendTime) >= 0 AND DATEDIFF(day, '" + date2 + "', SendTime) <= 0 AND Subject LIKE '%" + search + "%' AND " + Web.Lib.MyRule("Recipients", HttpContext.Current.User.Identity.Name, 0) + " ORDER BY SendTime Desc";
            string data = Web.Lib.ToJson(Lib.GetTable(sqlcmd));
            return "{\"data\":" + data + ",\"error\":\"\"}";
        }
    }
}
