namespace RenlaTia.App.OA.Affair
{
    public partial class List
    {
        protected global::System.Web.UI.WebControls.DropDownList ddl_Kind;

        protected global::System.Web.UI.WebControls.TextBox tbx_Keyword;

        protected global::System.Web.UI.WebControls.Label lbl_Total;

        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;

        protected global::System.Web.UI.WebControls.GridView GridView1;
    }
}
