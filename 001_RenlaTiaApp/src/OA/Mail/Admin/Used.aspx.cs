/*
 * Mail and file storage report for each user. On the first request it loads users matching the
 * keyword and computes usage and remaining quota in MB. It then keeps the table in ViewState.
 * Every request, including sort and search postbacks, re-binds from that cached table using a
 * DataView filter and a sort order stored as GridView attributes.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing;

namespace RenlaTia.App.OA.Mail.Admin
{
    public partial class Used : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Label lblTotal;
        protected Label lblTotals;
        protected Literal Literal1;
        protected TextBox tbxKeyword;
        protected Button btnSearch;
        protected GridView GridView1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // On the first request the keyword box is still empty, so LIKE '%%' matches every
                // user.
                string keyword = tbxKeyword.Text.Replace("'", "''");
                DataTable dt = Web.Lib.GetTable("system_UserDetail", "TrueName AS 姓名,UserName AS 账号,MailSpace AS 邮件空间大小,FileSpace AS 文件空间大小", "TrueName LIKE '%" + keyword + "%' OR UserName LIKE '%" + keyword + "%'");
                dt.Columns.Add(new DataColumn("邮件剩余空间",typeof(float)));
                dt.Columns.Add(new DataColumn("文件剩余空间",typeof(float)));
                // Moves the mail-remaining column to position 3, directly after the mail space
                // column.
                dt.Columns["邮件剩余空间"].SetOrdinal(3);
                double totalMail = 0;
                double totalFile = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    string account = dr["账号"].ToString().Replace("'", "''");
                    // Lib.Length results are divided by 1024 twice and rounded to two decimals,
                    // giving MB. For example, 5,242,880 plus 0 gives 5, and a mail space of 100
                    // leaves 95. The mail figure adds RenlaTia_Mail rows the user sent and
                    // RenlaTia_MailSave rows the user manages.
                    double Mail = Math.Round((Lib.Length("RenlaTia_Mail", "Addresser = '" + account + "'") + Lib.Length("RenlaTia_MailSave", "RuleManage = '" + account + "'")) / 1024d / 1024d, 2);
                    totalMail += Mail;
                    dr["邮件剩余空间"] = Convert.ToInt32(dr["邮件空间大小"]) - Mail;
                    double File = Math.Round(Lib.Length("RenlaTia_File", "RuleManage = '" + account + "'") / 1024d / 1024d, 2);
                    dr["文件剩余空间"] = Convert.ToInt32(dr["文件空间大小"]) - File;
                    totalFile += File;
                }
                // The table is kept in ViewState so postbacks can filter and sort without querying
                // again. Because of this, the usage figures stay as they were on the first
                // request.
                ViewState["dt"] = dt;
                // The default order is ascending by remaining mail space, which puts the users
                // closest to their limit first.
                GridView1.Attributes.Add("SortExpression", "邮件剩余空间");
                GridView1.Attributes.Add("SortDirection", "ASC");
                lblTotals.Text = "全部用户邮件使用了 " + totalMail + " M，文件使用了 " + totalFile + " M";
            }
            GridBind();
        }

        protected void GridBind()
        {
            if (ViewState["dt"] != null)
            {
                DataView dv = ((DataTable)ViewState["dt"]).DefaultView;
                string keyword = tbxKeyword.Text.Replace("'", "''");
                // Search on postback filters the cached DataView in memory and does not query the
                // database.
                dv.RowFilter = "姓名 LIKE '%" + keyword + "%' OR 账号 LIKE '%" + keyword + "%'";
                dv.Sort = string.Format("{0} {1}", GridView1.Attributes["SortExpression"].ToString(), GridView1.Attributes["SortDirection"].ToString());
                lblTotal.Text = "当前有 " + dv.Count + " 个用户";
                GridView1.DataSource = dv;
                GridView1.DataBind();
            }
        }

        protected void GridView1_Sorting(object sender, GridViewSortEventArgs e)
        {
            string SortExpression = e.SortExpression.ToString();
            string SortDirection = "ASC";
            // Clicking the current sort column flips between ASC and DESC. A different column
            // always starts at ASC.
            if (SortExpression == GridView1.Attributes["SortExpression"])
            {
                SortDirection = GridView1.Attributes["SortDirection"].ToString() == SortDirection ? "DESC" : "ASC";
            }
            GridView1.Attributes["SortExpression"] = SortExpression;
            GridView1.Attributes["SortDirection"] = SortDirection;
            GridBind();
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // A row turns red when less than 20% of either quota is left. For example, 15
                // remaining out of 100 gives 0.15, which is below 0.2.
                if (Convert.ToSingle(DataBinder.Eval(e.Row.DataItem, "邮件剩余空间")) / Convert.ToSingle(DataBinder.Eval(e.Row.DataItem, "邮件空间大小")) < 0.2 || Convert.ToSingle(DataBinder.Eval(e.Row.DataItem, "文件剩余空间")) / Convert.ToSingle(DataBinder.Eval(e.Row.DataItem, "文件空间大小")) < 0.2)
                {
                    e.Row.ForeColor = Color.Red;
                }
            }
        }
    }
}
