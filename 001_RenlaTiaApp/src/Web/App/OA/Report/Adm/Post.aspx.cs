/*
 * Form page for creating, viewing or editing a work report form through FormView1 and
 * SqlDataSource1, with the mode chosen from the query string. Init handlers prefill the fields:
 * the sender's user name and display name, a reply date one month ahead, a checked censor box and
 * focus on the subject. After an insert or update, a script refreshes tabs in the parent page.
 * getTemplate returns a report kind's name and comment to client script.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;

namespace Web.App.OA.Report.Adm
{
    public partial class Post : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // 'read' and 'edit' select those modes; any other value, or none, opens the insert
                // form. Setting DefaultMode only on the first request lets postbacks keep the
                // FormView's current mode.
                switch (Request.QueryString["mode"])
                {
                    case "read":
                        FormView1.DefaultMode = FormViewMode.ReadOnly;
                        break;
                    case "edit":
                        FormView1.DefaultMode = FormViewMode.Edit;
                        break;
                    default:
                        FormView1.DefaultMode = FormViewMode.Insert;
                        break;
                }
                ddlTemplate.DataBind();
            }
        }

        /// <summary>
        /// Shared init handler that makes a text box read-only in the browser; its value still
        /// posts back.
        /// </summary>
        protected void Readonly_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Attributes["readonly"] = "true";
        }

        /// <summary>
        /// Defaults the revert time to one month after today.
        /// </summary>
        protected void tbxRevertTime_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = DateTime.Today.AddMonths(1).ToShortDateString();
        }

        protected void Addresser_Init(object sender, EventArgs e)
        {
            ((HiddenField)sender).Value = this.User.Identity.Name;
        }

        protected void AddresserText_Init(object sender, EventArgs e)
        {
            // Session userData must be present with a 'name' key; it becomes the sender's display
            // name.
            Dictionary<string, string> userData = (Dictionary<string, string>)Session["userData"];
            ((HiddenField)sender).Value = userData["name"].ToString();
        }

        protected void tbxSubject_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Focus();
        }

        protected void cbxCensor_Init(object sender, EventArgs e)
        {
            ((CheckBox)sender).Checked = true;
        }

        protected void FormView1_ItemInserted(object sender, FormViewInsertedEventArgs e)
        {
            // Response.End stops the page after the script. The alert shows, the parent's main and
            // report-list tabs refresh, and this frame reloads a blank insert form.
            Response.Write("<script>alert('成功：当前工作表单创建成功！');parent.tabpanel.refresh(\"tab_Main\");parent.tabpanel.refresh(\"tab_OaReportList\");location.href='Post.aspx';</script>");
            Response.End();
        }

        protected void FormView1_ItemUpdated(object sender, FormViewUpdatedEventArgs e)
        {
            // After an edit, the script closes the parent's active tab instead of reloading the
            // form.
            Response.Write("<script>alert('成功：当前工作表单修改成功！');parent.tabpanel.refresh(\"tab_Main\");parent.tabpanel.refresh(\"tab_OaReportList\");parent.tabpanel.kill(parent.tabpanel.getActiveTab().id);</script>");
            Response.End();
        }

        [WebMethod]
        public static string getTemplate(string code)
        {
            // Looks up the report kind by Code; FmtJson escapes its Name and Comment before they
            // are placed in the JSON.
            DataRow kind = RenlaTia.Lib.GetFields("RenlaTia_ReportKind", "Name,Comment", "Code = '" + SqlText(code) + "'");
            return "{\"name\":\"" + Lib.FmtJson(kind["Name"].ToString()) + "\",\"comment\":\"" + Lib.FmtJson(kind["Comment"].ToString()) + "\"}";
        }

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
