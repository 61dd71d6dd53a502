/*
 * Administrative list of mail with a date range, keyword search, a custom pager and bulk delete.
 * All querying, paging and deleting go through the declarative SqlDataSource and GridView. The
 * code behind supplies default dates, the pager dropdown logic, the row count label and a log
 * entry for each deleted mail.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace RenlaTia.App.OA.Mail.Admin
{
    public partial class Admin : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected SqlDataSource SqlDataSource1;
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
        /// Defaults the start date to January 1 of the current year. The next handler defaults the
        /// end date to December 31, so the first load covers the whole year.
        /// </summary>
        protected void Date1_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = Convert.ToDateTime(System.DateTime.Now.Year.ToString() + "-1-1").ToShortDateString();
        }
        protected void Date2_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = Convert.ToDateTime(System.DateTime.Now.Year.ToString() + "-12-31").ToShortDateString();
        }
        protected void Addresser_Init(object sender, EventArgs e)
        {
            ((HiddenField)sender).Value = User.Identity.Name;
        }
        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            lbl_Total.Text = "系统中有" + e.AffectedRows.ToString() + "封邮件";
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
            // Adds one item per page. The display text is one-based, such as page 3 of 5, while
            // the value is the zero-based PageIndex.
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
        protected void GridView1_DataBound(object sender, EventArgs e)
        {
            if (GridView1.Rows.Count > 0)
            {
                // Forces the bottom pager row visible whenever there are rows, so the page-size
                // dropdown appears even when everything fits on one page.
                GridView1.BottomPagerRow.Visible = true;
            }
        }
        protected void lbtDeleteAll_Click(object sender, EventArgs e)
        {
            // Deletes each checked row one at a time through the data source. The DataKeys must
            // include both Id and Subject, because Subject is written to the application log after
            // each delete.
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
    }
}
