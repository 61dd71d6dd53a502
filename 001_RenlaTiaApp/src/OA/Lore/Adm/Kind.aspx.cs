/*
 * Administers knowledge-base categories, showing only those the current user may manage. The tree
 * is rebuilt from RenlaTia_LoreKind on first load and after each insert, update or delete, and the
 * previous selection is chosen again by its Code. A new category takes the selected node as its
 * parent: the node's Target gives ParentId, and Lib.NewCode derives the Code from the parent's
 * Code. A delete is cancelled while any RenlaTia_Lore row has a Kind starting with the category's
 * Code.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Web;
using System.Data.SqlClient;

namespace RenlaTia.App.OA.Lore.Adm
{
    public partial class Kind : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                PopulateTreeView(TreeView1, "RenlaTia_LoreKind", "", "0");
            }
        }

        /// <summary>
        /// Builds the tree in one pass over an array indexed by Id and sized Max(Id)+1. Every slot
        /// is created up front, so a row can attach to its parent's node even when the parent row
        /// arrives later. For example, a Max(Id) of 42 allocates 43 nodes. An empty Code prefix
        /// matches every category.
        /// </summary>
        private void PopulateTreeView(TreeView myTreeView, string tableName, string Code, string selectVal)
        {
            SqlConnection MyConn = new SqlConnection(Lib.ConnRenlaTia);
            // The maximum uses the same filter as the row query, so every Id the reader returns
            // fits inside the array.
            SqlCommand SmMaxCommand = new SqlCommand("Select Max(Id) As count From " + tableName + " Where Code Like '" + Code + "%' AND " + Lib.MyRule("RuleManage", User.Identity.Name, 2), MyConn);
            // A category whose parent the user may not manage is shown at the top level.
            SqlCommand SmCommand = new SqlCommand("Select Id,CASE WHEN ParentId IN (Select Id From " + tableName + " Where Code Like '" + Code + "%' AND " + Lib.MyRule("RuleManage", User.Identity.Name, 2) + ") THEN ParentId ELSE 0 END AS ParentId,Code,Name,Comment,RuleRead,RuleWrite From " + tableName + " Where Code Like '" + Code + "%' AND " + Lib.MyRule("RuleManage", User.Identity.Name, 2) + " Order By OrderNo,Code", MyConn);
            try
            {
                if (MyConn.State != ConnectionState.Open)
                {
                    MyConn.Open();
                }
                object myMax = SmMaxCommand.ExecuteScalar();
                // DBNull means no category matched, and the tree is left empty.
                if (myMax != System.DBNull.Value)
                {
                    int MaxCount = (int)myMax;
                    TreeNode[] myNode = new TreeNode[MaxCount + 1];
                    for (int n = 0; n < myNode.Length; n++)
                    {
                        myNode[n] = new TreeNode();
                    }

                    SqlDataReader SmReader = SmCommand.ExecuteReader();
                    while (SmReader.Read())
                    {
                        int iParentId = (int)SmReader["ParentId"];
                        int iId = (int)SmReader["Id"];
                        myNode[iId].Text = SmReader["Name"].ToString();
                        myNode[iId].ToolTip = SmReader["Comment"].ToString();
                        myNode[iId].Value = SmReader["Code"].ToString();
                        myNode[iId].Target = SmReader["Id"].ToString();
                        myNode[iId].ImageUrl = "~/Content/Images/web/icon16Folder.png";
                        // Every node is marked expanded as it is filled, so the whole tree shows
                        // opened.
                        myNode[iId].ExpandAll();

                        // The value "0" passed from Page_Load is handled below by selecting the
                        // first root instead of matching a Code.
                        if (selectVal != null && selectVal != "" && myNode[iId].Value == selectVal)
                        {
                            myNode[iId].Selected = true;
                        }
                        // A ParentId of 0, including one rewritten by the CASE, places the node at
                        // the top level.
                        if (iParentId == 0)
                        {
                            myTreeView.Nodes.Add(myNode[iId]);
                        }
                        else
                        {
                            myNode[iParentId].ChildNodes.Add(myNode[iId]);
                        }
                    }
                    SmReader.Close();
                    SmReader.Dispose();
                    if (TreeView1.Nodes.Count > 0 && selectVal == "0")
                    {
                        TreeView1.Nodes[0].Selected = true;
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                SmCommand.Dispose();
                SmMaxCommand.Dispose();
                MyConn.Close();
                MyConn.Dispose();
            }
        }

        protected void cbx_Censor_Init(object sender, EventArgs e)
        {
            ((CheckBox)sender).Checked = true;
        }
        protected void NameTextBox_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Focus();
        }
        protected void OrderNoTextBox_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = "999";
        }
        protected void Readonly_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Attributes["readonly"] = "true";
        }
        protected void FormView1_ItemInserting(object sender, FormViewInsertEventArgs e)
        {
            string myParentId = "0";
            // A node must be selected, or SelectedNode is null and this throws. Target holds the
            // parent's Id because PopulateTreeView stores Id there.
            myParentId = TreeView1.SelectedNode.Target;
            SqlDataSource1.InsertParameters["ParentId"].DefaultValue = myParentId;
            string tmpCode = TreeView1.SelectedValue;
            string myCode = Lib.NewCode("RenlaTia_LoreKind", tmpCode);
            SqlDataSource1.InsertParameters["Code"].DefaultValue = myCode;
        }
        protected void FormView1_ItemUpdated(object sender, FormViewUpdatedEventArgs e)
        {
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('成功：当前分类修改成功！');</script>");
            string strSelectNodeValue = TreeView1.SelectedValue;
            // PopulateTreeView only appends nodes, so the old ones are cleared first; the selected
            // Code is read before clearing because clearing drops the selection.
            TreeView1.Nodes.Clear();
            PopulateTreeView(TreeView1, "RenlaTia_LoreKind", "", strSelectNodeValue);
        }
        protected void FormView1_ItemInserted(object sender, FormViewInsertedEventArgs e)
        {
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('成功：当前分类增加成功！');</script>");
            string strSelectNodeValue = TreeView1.SelectedValue;
            TreeView1.Nodes.Clear();
            PopulateTreeView(TreeView1, "RenlaTia_LoreKind", "", strSelectNodeValue);
        }
        protected void FormView1_ItemDeleting(object sender, FormViewDeleteEventArgs e)
        {
            string strDeleteCode = FormView1.DataKey[e.RowIndex].ToString();
            // The LIKE prefix also counts records in sub-categories whose Code extends this one,
            // so a parent with records below it cannot be deleted.
            if (Lib.Count("RenlaTia_Lore", "Kind LIKE '" + strDeleteCode + "%'") > 0)
            {
                ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('失败：当前分类下有记录，请删除记录后重试！');</script>");
                e.Cancel = true;
            }
        }
        protected void FormView1_ItemDeleted(object sender, FormViewDeletedEventArgs e)
        {
            // The node text is read before the tree is rebuilt, while the deleted category is
            // still selected.
            Lib.MyLog("应用日志", 1, "删除知识管理分类“" + TreeView1.SelectedNode.Text + "”成功", "", Request.UserHostAddress, User.Identity.Name);
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('成功：当前分类删除成功！');</script>");
            TreeView1.Nodes.Clear();
            // After a delete, the node with Code "0001" is selected if it exists.
            PopulateTreeView(TreeView1, "RenlaTia_LoreKind", "", "0001");
        }
    }
}
