/*
 * Sends each visitor to the start URL stored in the system_Applications row whose Code is
 * SysApplication, or to the login page when that value is null or empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace RenlaTia
{
    public partial class Default : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string startPage = Web.Lib.GetField("system_Applications", "Args", "Code = 'SysApplication'");
            if (string.IsNullOrEmpty(startPage))
            {
                Response.Redirect("~/login.aspx");
                return;
            }
            Response.Redirect(startPage);
        }
    }
}
