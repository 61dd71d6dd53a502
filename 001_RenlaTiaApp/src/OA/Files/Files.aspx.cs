/*
 * Sends every request for this page to View.aspx and ends the current response at once.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace RenlaTia.App.OA.Files
{
    public class Files : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Redirect("View.aspx", true);
        }
    }
}
