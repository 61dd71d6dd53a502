/*
 * Draft mailbox page for the current user, filtered by date range and keyword. The list is served
 * by a declarative SqlDataSource and also by the getList page method as JSON. Selecting a row
 * archives it: the mail is copied with Lib.SaveAs into RenlaTia_MailSave and then deleted. Checked
 * rows can be deleted in bulk, with a log entry for each.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;

namespace RenlaTia.App.OA.Mail
{
    public partial class Draft : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected SqlDataSource SqlDataSource1;
        protected HiddenField Addresser;
        protected Label lbl_Total;
        protected TextBox Date1;
        protected TextBox Date2;
        protected Label Label13;
        protected TextBox tbx_Keyword;
        protected Button btnSearch;
        protected GridView GridView1;

        protected void Page_Load(object sender, EventArgs e)
        {
            tbx_Keyword.Focus();
        }
        /// <summary>
        /// The default range runs from one year before today up to today.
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
        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            lbl_Total.Text = "草稿箱有" + e.AffectedRows.ToString() + "封邮件";
        }
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The dropdown sits four Parent levels below the GridView in the pager template. If
            // the template nesting changes, this cast fails.
            GridView gv = (GridView)((DropDownList)sender).Parent.Parent.Parent.Parent;
            gv.PageSize = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }
        protected void ddlPageIndex_Init(object sender, EventArgs e)
        {
            DropDownList ddl = sender as DropDownList;
            GridView gv = (GridView)ddl.Parent.Parent.Parent.Parent;
            // The display text is one-based and the item value is the zero-based PageIndex.
            for (int i = 0; i < gv.PageCount; i++)
            {
                ddl.Items.Add(new ListItem("第" + (i + 1) + "页/共" + gv.PageCount + "页", i.ToString()));
            }
        }
        protected void ddlPageIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridView gv = (GridView)((DropDownList)sender).Parent.Parent.Parent.Parent;
            gv.PageIndex = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }
        protected void GridView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The copy into RenlaTia_MailSave runs before the delete, so the original row is
            // removed only after the archive call returns. If SaveAs throws, the draft stays in
            // place.
            string id = GridView1.DataKeys[GridView1.SelectedIndex].Value.ToString();
            Lib.SaveAs("RenlaTia_Mail", "RenlaTia_MailSave", int.Parse(id), User.Identity.Name);
            SqlDataSource1.DeleteParameters["original_Id"].DefaultValue = id;
            SqlDataSource1.Delete();
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('成功：当前邮件归档成功！');</script>");
        }
        protected void GridView1_DataBound(object sender, EventArgs e)
        {
            // Keeps the pager visible even when all rows fit on one page.
            if (GridView1.Rows.Count > 0)
            {
                GridView1.BottomPagerRow.Visible = true;
            }
        }
        protected void lbtDeleteAll_Click(object sender, EventArgs e)
        {
            // Each checked row is deleted separately. Both Id and Subject must be DataKeys,
            // because Subject goes into the log.
            foreach (GridViewRow gvr in GridView1.Rows)
            {
                if (((CheckBox)gvr.FindControl("cbxCheck")).Checked)
                {
                    int index = gvr.RowIndex;
                    SqlDataSource1.DeleteParameters["original_Id"].DefaultValue = GridView1.DataKeys[index].Value.ToString();
                    SqlDataSource1.Delete();
                    Web.Lib.MyLog("应用日志", 1, "删除邮件“" + GridView1.DataKeys[index].Values["Subject"].ToString() + "”成功", "", Request.UserHostAddress, User.Identity.Name);
                }
            }
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="date1">开始时间</param>
        /// <param name="date2">结束时间</param>
        /// <param name="search">关键词</param>
        [WebMethod]
        public static string getList(string date1, string date2, string search)
        {
            // Null arguments become empty strings, and single quotes are doubled before the values
            // are concatenated into the SQL text.
            date1 = (date1 ?? "").Replace("'", "''");
            date2 = (date2 ?? "").Replace("'", "''");
            search = (search ?? "").Replace("'", "''");
            // Drafts are rows the current user sent with Censor = 0. The two DATEDIFF tests
            // compare by day, so both dates are inclusive whatever the time of day. Results come
            // newest first, with SendTime formatted as yyyy-mm-dd hh:mi:ss.
            string sql = "SELECT id, subject, CONVERT(VARCHAR(19),SendTime,120) AS sendTime FROM RenlaTia_Mail WHERE Addresser = '" + HttpContext.Current.User.Identity.Name.Replace("'", "''") + "' AND Censor = 0 AND DATEDIFF(day, '" + date1 + "', SendTime) >= 0 AND DATEDIFF(day, '" + date2 + "', SendTime) <= 0 AND Subject LIKE '%" + search + "%' ORDER BY SendTime Desc";
            string strList = Web.Lib.ToJson(Lib.GetTable(sql));
            return "{\"data\":" + strList + ",\"error\":\"\"}";
        }
    }
}
