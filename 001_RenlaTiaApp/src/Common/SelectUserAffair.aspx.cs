/*
 * Code-behind for a second user picker. It fills the first root node of its TreeView with
 * organizations from system_UserKind and, as each organization expands, adds its sub-organizations
 * and users from system_UserDetail. Checkbox display is left to the TreeView's own settings, and
 * nodes listed in the query-string "val" are pre-checked. Results go to a parent window through a
 * written script that calls parent.parent.popup: either all checked nodes joined on save, or a
 * single selected node.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace RenlaTia.App.Common
{
    public class SelectUserAffair : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected TreeView TreeView1;
        protected Button btn_Clear;
        protected DropDownList ddl_Expand;
        protected TextBox tbx_Keyword;
        protected Button btnSearch;
        protected Button btn_Ok;

        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.Cache.SetNoStore();
            this.tbx_Keyword.Focus();
            if (!IsPostBack)
            {
                // Only on the first request is the first root node (index 0) loaded. The TreeView
                // keeps built nodes across postbacks.
                PopulateOrganization(TreeView1.Nodes[0]);
            }
        }

        /// <summary>
        /// Child organizations are codes that start with the parent value (asterisks removed) and
        /// are exactly four characters longer. For example, "0001" yields "00010003" but not
        /// "000100030001". Members of the System role skip the extra condition built by
        /// Web.Lib.MyRule.
        /// </summary>
        private void PopulateOrganization(TreeNode parentNode)
        {
            SqlConnection conn = new SqlConnection(Web.Lib.ConnWeb);
            string sql = "Select Code,Name From system_UserKind Where Censor = 1 AND Code LIKE @Code + '%' AND LEN(Code)=" + (parentNode.Value.Replace("*", "").Length + 4) + " AND (" + Web.Lib.MyRule("RuleRead", User.Identity.Name, 1) + ") Order By OrderNo,Code";
            if (User.IsInRole("System"))
            {
                sql = "Select Code,Name From system_UserKind Where Censor = 1 AND Code LIKE @Code + '%' AND LEN(Code)=" + (parentNode.Value.Replace("*", "").Length + 4) + " Order By OrderNo,Code";
            }
            SqlCommand comm = new SqlCommand(sql, conn);
            comm.Parameters.AddWithValue("@Code", parentNode.Value.Replace("*", ""));
            try
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                SqlDataReader sdr = comm.ExecuteReader();
                while (sdr.Read())
                {
                    TreeNode myNode = new TreeNode();
                    myNode.Text = sdr["Name"].ToString();
                    myNode.Value = sdr["Code"].ToString();
                    myNode.ImageUrl = "~/Content/Images/web/icon16Organization.png";
                    // Children are loaded only when the node is first expanded, through
                    // TreeNodePopulate.
                    myNode.PopulateOnDemand = true;
                    // With Expand, clicking an organization toggles it instead of selecting it, so
                    // it does not raise SelectedNodeChanged.
                    myNode.SelectAction = TreeNodeSelectAction.Expand;
                    string val = Request.QueryString["val"];
                    // Comma wrapping matches whole list entries only. With val "a,bc", value "bc"
                    // is checked but "b" is not.
                    if (val != null && val != "" && ("," + val + ",").IndexOf("," + myNode.Value + ",") > -1)
                    {
                        myNode.Checked = true;
                    }
                    parentNode.ChildNodes.Add(myNode);
                }
                sdr.Close();
                sdr.Dispose();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                comm.Dispose();
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// With an empty keyword, it adds the users whose Kind equals the node value. With a
        /// keyword, it ignores the node and adds every user whose TrueName or UserName contains the
        /// trimmed keyword. Both parameters are always supplied, though each query uses one.
        /// Directors are listed first.
        /// </summary>
        protected void PopulateUser(TreeNode parentNode)
        {
            SqlConnection conn = new SqlConnection(Web.Lib.ConnWeb);
            string sql = "Select UserName,TrueName,Director From system_UserDetail Where Censor = 1 AND Kind = @Kind Order By Director Desc,UserNo,TrueName";
            if (this.tbx_Keyword.Text.Trim() != "")
            {
                sql = "Select UserName,TrueName,Director From system_UserDetail Where Censor = 1 AND (TrueName LIKE '%' + @Keyword + '%' OR UserName LIKE '%' + @Keyword + '%') Order By Director Desc,UserNo,TrueName";
            }
            SqlCommand comm = new SqlCommand(sql, conn);
            comm.Parameters.AddWithValue("@Kind", parentNode.Value);
            comm.Parameters.AddWithValue("@Keyword", this.tbx_Keyword.Text.Trim());
            try
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                SqlDataReader sdr = comm.ExecuteReader();
                while (sdr.Read())
                {
                    TreeNode myNode = new TreeNode();
                    myNode.Text = sdr["TrueName"].ToString();
                    myNode.Value = sdr["UserName"].ToString();
                    myNode.ToolTip = sdr["UserName"].ToString();
                    // Director must be convertible to a boolean. It picks the partner icon for
                    // directors and the user icon otherwise.
                    if (Convert.ToBoolean(sdr["Director"]))
                    {
                        myNode.ImageUrl = "~/Content/Images/web/icon16Partner.png";
                    }
                    else
                    {
                        myNode.ImageUrl = "~/Content/Images/web/icon16User.png";
                    }
                    // Users get SelectAction None, so clicking a user name neither posts back nor
                    // selects the node.
                    myNode.SelectAction = TreeNodeSelectAction.None;
                    string val = Request.QueryString["val"];
                    if (val != null && val != "" && ("," + val + ",").IndexOf("," + myNode.Value + ",") > -1)
                    {
                        myNode.Checked = true;
                    }
                    parentNode.ChildNodes.Add(myNode);
                }
                sdr.Close();
                sdr.Dispose();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                comm.Dispose();
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Sub-organizations go in before users, so they appear first. A non-empty keyword box
        /// makes the users added the keyword matches instead of the node's members.
        /// </summary>
        protected void TreeView1_TreeNodePopulate(object sender, TreeNodeEventArgs e)
        {
            PopulateOrganization(e.Node);
            PopulateUser(e.Node);
        }

        protected void btn_Search_Click(object sender, EventArgs e)
        {

            // Clearing prevents duplicates. A keyword shows a flat result list; an empty box
            // rebuilds the top-level organizations.
            TreeView1.Nodes[0].ChildNodes.Clear();
            if (this.tbx_Keyword.Text.Trim() != "")
            {
                PopulateUser(TreeView1.Nodes[0]);
            }
            else
            {
                PopulateOrganization(TreeView1.Nodes[0]);
            }
        }

        protected void ddl_Expand_SelectedIndexChanged(object sender, EventArgs e)
        {
            // "-1" expands and "0" collapses every node. Other values do nothing.
            if (this.ddl_Expand.SelectedValue == "-1")
            {
                TreeView1.ExpandAll();
            }
            else if (this.ddl_Expand.SelectedValue == "0")
            {
                TreeView1.CollapseAll();
            }
        }

        /// <summary>
        /// Checked nodes, organizations included, are joined in tree order into matching value and
        /// text lists, such as "u1,u2" and "A,B". The "frm" query value is passed first. Ending the
        /// response keeps the page markup out of the output.
        /// </summary>
        protected void btn_Save_Click(object sender, EventArgs e)
        {
            string sKey = "";
            string sVal = "";
            foreach (TreeNode myNode in TreeView1.CheckedNodes)
            {
                if (sKey == "")
                {
                    sKey = myNode.Value;
                    sVal = myNode.Text;
                }
                else
                {
                    sKey = sKey + "," + myNode.Value;
                    sVal = sVal + "," + myNode.Text;
                }
            }
            Response.Write("<script language='javascript'>parent.parent.popup(new Array('" + HttpUtility.JavaScriptStringEncode(Request.QueryString["frm"]) + "','" + HttpUtility.JavaScriptStringEncode(sKey) + "','" + HttpUtility.JavaScriptStringEncode(sVal) + "'));</script>");
            Response.End();
        }

        /// <summary>
        /// Sends only the selected node's value and text to parent.parent.popup, then ends the
        /// response. Nodes built by the populate methods use Expand or None, so they do not raise
        /// this event.
        /// </summary>
        protected void TreeView1_SelectedNodeChanged(object sender, EventArgs e)
        {
            Response.Write("<script language='javascript'>parent.parent.popup(new Array('" + HttpUtility.JavaScriptStringEncode(Request.QueryString["frm"]) + "','" + HttpUtility.JavaScriptStringEncode(TreeView1.SelectedNode.Value) + "','" + HttpUtility.JavaScriptStringEncode(TreeView1.SelectedNode.Text) + "'));</script>");
            Response.End();
        }
    }
}
