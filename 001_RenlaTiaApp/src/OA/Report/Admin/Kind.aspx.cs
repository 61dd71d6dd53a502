/*
 * Manages report kinds: GridView1 lists them through SqlDataSource1, and FormView0 with
 * SqlDataSource0 adds or edits one in a panel the page shows with jQuery. Every new kind is
 * created at top level with ParentId 0 and a code from Lib.NewCode with an empty parent code. Each
 * insert, update or delete rebinds the grid, and a delete is logged with the kind's name.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Web;

namespace RenlaTia.App.OA.Report.Admin
{
    public partial class Kind : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            // For a select, AffectedRows is the number of rows returned.
            lblTotal.Text = "当前有" + e.AffectedRows.ToString() + "个模板";
        }

        protected void lbtNew_Command(object sender, CommandEventArgs e)
        {
            FormView0.ChangeMode(FormViewMode.Insert);
            // The script shows the element with id FormView0, so that must remain the form view's
            // client id.
            ScriptManager.RegisterStartupScript(this, this.GetType(), "", "$('#FormView0').show();", true);
        }

        protected void lbtEdit_Command(object sender, CommandEventArgs e)
        {
            FormView0.ChangeMode(FormViewMode.Edit);
            // The clicked row's Code, passed as CommandArgument, selects the record to edit before
            // binding.
            SqlDataSource0.SelectParameters["Code"].DefaultValue = e.CommandArgument.ToString();
            FormView0.DataBind();
            ScriptManager.RegisterStartupScript(this, this.GetType(), "", "$('#FormView0').show();", true);
        }

        protected void FormView0_ItemInserting(object sender, FormViewInsertEventArgs e)
        {
            SqlDataSource0.InsertParameters["ParentId"].DefaultValue = "0";
            string Code = Lib.NewCode("RenlaTia_ReportKind", "");
            SqlDataSource0.InsertParameters["Code"].DefaultValue = Code;
        }

        protected void FormView0_ItemUpdated(object sender, FormViewUpdatedEventArgs e)
        {
            GridView1.DataBind();
        }

        protected void FormView0_ItemInserted(object sender, FormViewInsertedEventArgs e)
        {
            GridView1.DataBind();
        }

        protected void FormView0_ItemDeleted(object sender, FormViewDeletedEventArgs e)
        {
            GridView1.DataBind();
            // The name comes from FormView0's data key, so Name must be among its key fields.
            Lib.MyLog("应用日志", 1, "删除模板“" + FormView0.DataKey["Name"] + "”成功", "", Request.UserHostAddress, User.Identity.Name);
        }

        protected void Readonly_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Attributes["readonly"] = "true";
        }

        protected void NameTextBox_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Focus();
        }
    }
}
