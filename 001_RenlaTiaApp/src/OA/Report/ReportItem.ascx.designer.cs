namespace RenlaTia.App.OA.Report
{
    public partial class ReportItem
    {
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.Image Image1;
        protected global::System.Web.UI.WebControls.Label lblTitle;
        protected global::System.Web.UI.WebControls.Label lblTotal;
        protected global::System.Web.UI.WebControls.ImageButton ibtMore;
        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
