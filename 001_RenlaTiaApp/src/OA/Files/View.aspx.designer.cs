namespace RenlaTia.App.OA.Files
{
    public partial class View
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected System.Web.UI.WebControls.Label lbl_Total;
        protected System.Web.UI.WebControls.TextBox tbx_Keyword;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.TreeView TreeView1;
        protected System.Web.UI.WebControls.HiddenField hdfKind;
        protected System.Web.UI.WebControls.GridView GridView1;
        protected System.Web.UI.WebControls.Panel Panel;
    }
}
