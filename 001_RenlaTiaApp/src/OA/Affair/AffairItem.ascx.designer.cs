namespace RenlaTia.App.OA.Affair
{
    public partial class AffairItem
    {
        protected global::System.Web.UI.WebControls.Label lblTitle;

        protected global::System.Web.UI.WebControls.Label lblTotal;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
    }
}
