namespace RenlaTia.App.OA.Report
{
    public partial class Work
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
