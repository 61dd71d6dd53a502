using System.Web.UI.WebControls;

namespace RenlaTia.App.OA.Affair.Admin
{
    /// <summary>
    /// Admin/Kind.aspx 与 Adm/Flow.aspx 是同一页面，新建节点的按钮在此名为 lbtNew
    /// </summary>
    public class Kind : Adm.Flow
    {
        protected LinkButton lbtNew;

        protected void lbtNew_Command(object sender, CommandEventArgs e)
        {
            lbtNewNode_Command(sender, e);
        }
    }
}
