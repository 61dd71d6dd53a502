/*
 * Code-behind for a file-picking page. At control init, a hidden field is filled with the
 * signed-in user's name and the kind drop-down is bound, so both hold values early in the page
 * lifecycle. A search resets the kind list to its first entry. Changing the kind clears the
 * keyword box. Each grid data row gets mouse handlers that swap its CSS class.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace RenlaTia.App.Common
{
    public class SelectFile : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected SqlDataSource SqlDataSource1;
        protected HiddenField UserName;
        protected DropDownList ddl_Kind;
        protected TextBox tbx_Keyword;
        protected Button btnSearch;
        protected GridView GridView1;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.tbx_Keyword.Focus();
        }

        protected void ddl_Kind_Init(object sender, EventArgs e)
        {
            this.ddl_Kind.DataBind();
        }

        protected void UserName_Init(object sender, EventArgs e)
        {
            HiddenField hf = sender as HiddenField;
            hf.Value = User.Identity.Name;
        }

        protected void btn_Search_Click(object sender, EventArgs e)
        {
            this.ddl_Kind.SelectedIndex = 0;
        }

        protected void ddl_Kind_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.tbx_Keyword.Text = "";
        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Only data rows get the hover class swap. Header, footer and pager rows keep
                // their own class.
                e.Row.Attributes.Add("onmouseover", "this.className='grid_foot'");
                e.Row.Attributes.Add("onmouseout", "this.className='grid_body'");
            }
        }
    }
}
