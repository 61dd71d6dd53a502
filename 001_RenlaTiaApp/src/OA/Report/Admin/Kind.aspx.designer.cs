namespace RenlaTia.App.OA.Report.Admin
{
    public partial class Kind
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.Label lblTotal;
        protected global::System.Web.UI.WebControls.LinkButton lbtNew;
        protected global::System.Web.UI.WebControls.Label lblKeyword;
        protected global::System.Web.UI.WebControls.TextBox tbxKeyword;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource0;
        protected global::System.Web.UI.WebControls.FormView FormView0;
    }
}
