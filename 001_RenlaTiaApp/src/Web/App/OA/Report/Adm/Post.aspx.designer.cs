namespace Web.App.OA.Report.Adm
{
    public partial class Post
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.FormView FormView1;
        protected global::System.Web.UI.WebControls.HiddenField _Id;
        protected global::System.Web.UI.WebControls.DropDownList ddlTemplate;
        protected global::System.Web.UI.WebControls.Literal ltlTip;
    }
}
