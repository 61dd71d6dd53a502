namespace RenlaTia.App.OA
{
    public partial class OA
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.WebParts.WebPartManager WebPartManager1;
        protected global::System.Web.UI.WebControls.WebParts.WebPartZone wpz_Left;
        protected global::System.Web.UI.WebControls.WebParts.WebPartZone wpz_Right;
        protected global::System.Web.UI.WebControls.WebParts.CatalogZone CatalogZone1;
        protected global::System.Web.UI.WebControls.WebParts.PageCatalogPart PageCatalogPart1;
        protected global::System.Web.UI.WebControls.ImageButton ibtDesktop;
    }
}
