/*
 * On data source init, narrows the grid's mail query to mails whose Recipients list the current
 * user but whose RuleRead and RuleList do not, newest SendTime first.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace RenlaTia.App.OA.Mail
{
    public partial class MailItem : UserControl
    {
        protected SqlDataSource SqlDataSource1;
        protected GridView GridView1;

        // 本人未读邮件
        protected void SqlDataSource1_Init(object sender, EventArgs e)
        {
            SqlDataSource1.SelectCommand += " AND " + Web.Lib.MyRule("Recipients", Page.User.Identity.Name, 0) + " AND NOT " + Web.Lib.MyRule("RuleRead", Page.User.Identity.Name, 0) + " AND NOT " + Web.Lib.MyRule("RuleList", Page.User.Identity.Name, 0) + " ORDER BY SendTime Desc";
        }
    }
}
