/*
 * Extends the Flow page with an lbtNew button that runs the same handler as lbtNewNode. It also
 * defines an insert handler that gives each new kind a generated Code and ParentId 0.
 */
using System.Web.UI.WebControls;

namespace RenlaTia.App.OA.Affair.Admin
{
    /// <summary>
    /// Admin/Kind.aspx 与 Adm/Flow.aspx 是同一页面，在此 lbtNew 新建流程
    /// </summary>
    public class Kind : Adm.Flow
    {
        protected LinkButton lbtNew;

        protected void lbtNew_Command(object sender, CommandEventArgs e)
        {
            lbtNewNode_Command(sender, e);
        }

        protected new void FormView0_ItemInserting(object sender, FormViewInsertEventArgs e)
        {
            e.Values["Code"] = RenlaTia.Lib.NewCode("RenlaTia_AffairKind", "");
            e.Values["ParentId"] = 0;
        }
    }
}
