/*
 * Edits the current user's mail server settings in RenlaTia_MailSetting through FormView1. On
 * first load with no row owned by the user, the form opens in Insert mode. Init handlers pre-fill
 * POP3 port 110, SMTP port 25 and a timeout of 60. After an insert, a redirect reloads the page so
 * it finds the new row and leaves Insert mode.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace RenlaTia.App.OA.Mail
{
    public partial class Setting : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Apostrophes in the name are doubled to keep it inside the SQL literal, and the
            // lookup runs only on the first load.
            if (!IsPostBack && !Lib.IsExist("RenlaTia_MailSetting", "Owner = '" + User.Identity.Name.Replace("'", "''") + "'"))
            {
                FormView1.DefaultMode = FormViewMode.Insert;
            }
        }

        protected void UserName_Init(object sender, EventArgs e)
        {
            UserName.Value = User.Identity.Name;
        }

        protected void hdf_Owner_Init(object sender, EventArgs e)
        {
            ((HiddenField)sender).Value = User.Identity.Name;
        }

        protected void SMTP_LoginCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The credential fields apply only when SMTP login is on, so all four controls follow
            // the checkbox. FindControl needs them to exist in the template currently shown.
            bool check = ((CheckBox)sender).Checked;
            ((TextBox)FormView1.FindControl("SMTP_UserNameTextBox")).Enabled = check;
            ((TextBox)FormView1.FindControl("SMTP_PasswordTextBox")).Enabled = check;
            ((CheckBox)FormView1.FindControl("SMTP_SavePassCheckBox")).Enabled = check;
            ((CheckBox)FormView1.FindControl("SMTP_SPACheckBox")).Enabled = check;
        }

        protected void POP3_PortTextBox_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = "110";
        }

        protected void SMTP_PortTextBox_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = "25";
        }

        protected void TimeoutTextBox_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = "60";
        }

        protected void FormView1_ItemInserted(object sender, FormViewInsertedEventArgs e)
        {
            Response.Redirect("Setting.aspx");
        }
    }
}
