namespace RenlaTia.App.Sys
{
    public partial class Upgrade
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Menu Menu1;
        protected global::System.Web.UI.WebControls.MultiView MultiView1;
        protected global::System.Web.UI.WebControls.View View1;
        protected global::System.Web.UI.WebControls.DropDownList ddlProductCode;
        protected global::System.Web.UI.WebControls.DropDownList ddlLicenses;
        protected global::System.Web.UI.WebControls.TextBox tbxLicenses;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator3;
        protected global::System.Web.UI.WebControls.TextBox tbxExpiredDate;
        protected global::System.Web.UI.WebControls.TextBox tbxRegName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator15;
        protected global::System.Web.UI.WebControls.TextBox tbxRegCode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator14;
        protected global::System.Web.UI.WebControls.Button btnRegSoft;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource2;
        protected global::System.Web.UI.WebControls.GridView GridView1;
        protected global::System.Web.UI.WebControls.View View2;
        protected global::System.Web.UI.WebControls.SqlDataSource SqlDataSource1;
        protected global::System.Web.UI.WebControls.DropDownList DropDownList1;
        protected global::System.Web.UI.WebControls.DropDownList ddlConnStr;
        protected global::System.Web.UI.WebControls.Label db_Path;
        protected global::System.Web.UI.WebControls.FormView FormView1;
    }
}
