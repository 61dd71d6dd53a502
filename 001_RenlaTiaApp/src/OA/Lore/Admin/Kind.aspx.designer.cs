namespace RenlaTia.App.OA.Lore.Admin
{
    public partial class Kind
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected System.Web.UI.WebControls.TreeView TreeView1;
        protected System.Web.UI.WebControls.FormView FormView1;
    }
}
