namespace RenlaTia.App.OA.Archive
{
    public partial class Post
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.TextBox tbxSubject;

        protected global::System.Web.UI.WebControls.LinkButton lbtSaveAs;

        protected global::System.Web.UI.WebControls.Button btnSave;

        protected global::System.Web.UI.WebControls.HiddenField hdfKind;

        protected global::System.Web.UI.WebControls.HiddenField hdfId;
    }
}
