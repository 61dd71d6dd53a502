/*
 * Administers every knowledge-base category without a permission filter, using the same
 * array-by-Id tree building as the managed-categories page. On first load nothing is selected.
 * After an insert, update or delete the tree is cleared and rebuilt, with the earlier selection
 * restored by Code. The FormView insert uses the selected node as parent, while InsertButton_Click
 * adds a top-level category by copying every field from the FormView controls into the insert
 * parameters.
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

namespace RenlaTia.App.OA.Lore.Admin
{
    public partial class Kind : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                PopulateTreeView(TreeView1, "RenlaTia_LoreKind", "", "");
            }
        }

        /// <summary>
        /// Allocates a node for each Id up to Max(Id) and then links each row under its ParentId
        /// slot. Here ParentId is used as stored, so a row whose ParentId matches no row attaches
        /// to a slot that never joins the tree, and that row stays hidden.
        /// </summary>
        private void PopulateTreeView(TreeView myTreeView, string tableName, string Code, string selectVal)
        {
            SqlConnection MyConn = new SqlConnection(Lib.ConnRenlaTia);
            // The maximum uses the same prefix as the row query, so each returned Id indexes
            // inside the array.
            SqlCommand SmMaxCommand = new SqlCommand("Select Max(Id) As count From " + tableName + " Where Code Like '" + Code + "%'", MyConn);
            SqlCommand SmCommand = new SqlCommand("Select Id,ParentId,Code,Name,Comment,RuleRead,RuleWrite From " + tableName + " Where Code Like '" + Code + "%' Order By OrderNo,Code", MyConn);
            try
            {
                if (MyConn.State != ConnectionState.Open)
                {
                    MyConn.Open();
                }
                object myMax = SmMaxCommand.ExecuteScalar();
                // DBNull means the table or prefix has no rows, and the tree stays empty.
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
                        // An empty selectVal, as passed on first load, selects nothing.
                        if (selectVal != null && selectVal != "" && myNode[iId].Value == selectVal)
                        {
                            myNode[iId].Selected = true;
                        }
                        // ParentId 0 marks a top-level category.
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
            // A node must be selected, or this throws. Its Target carries the parent's Id, set
            // while the tree was built.
            myParentId = TreeView1.SelectedNode.Target;
            SqlDataSource1.InsertParameters["ParentId"].DefaultValue = myParentId;
            string tmpCode = "";
            tmpCode = TreeView1.SelectedValue;
            // Lib.NewCode receives the parent's Code, so the new Code is derived beneath that
            // parent.
            string myCode = Lib.NewCode("RenlaTia_LoreKind", tmpCode);
            SqlDataSource1.InsertParameters["Code"].DefaultValue = myCode;
        }
        protected void FormView1_ItemUpdated(object sender, FormViewUpdatedEventArgs e)
        {
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('成功：当前分类修改成功！');</script>");
            string strSelectNodeValue = TreeView1.SelectedValue;
            // The tree is cleared before rebuilding because PopulateTreeView only appends; the
            // selection was saved first.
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
            // The LIKE prefix blocks a delete while records exist in this category or in any
            // category whose Code extends it.
            if (Lib.Count("RenlaTia_Lore", "Kind LIKE '" + strDeleteCode + "%'") > 0)
            {
                ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('失败：当前分类下有记录，请删除记录后重试！');</script>");
                e.Cancel = true;
            }
        }
        protected void FormView1_ItemDeleted(object sender, FormViewDeletedEventArgs e)
        {
            // The text is read while the deleted category's node is still selected, before the
            // rebuild.
            Lib.MyLog("应用日志", 1, "删除信知识管理分类设置“" + TreeView1.SelectedNode.Text + "”成功", "", Request.UserHostAddress, User.Identity.Name);
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('成功：当前分类删除成功！');</script>");
            TreeView1.Nodes.Clear();
            // After a delete, the node with Code "0001" is selected if one exists.
            PopulateTreeView(TreeView1, "RenlaTia_LoreKind", "", "0001");
        }
        /// <summary>
        /// Calls SqlDataSource1.Insert directly, so FormView1_ItemInserting and
        /// FormView1_ItemInserted do not run. The parent is fixed at 0, and every other value is
        /// taken from the FormView controls, which must exist under these IDs or the casts throw.
        /// </summary>
        protected void InsertButton_Click(object sender, EventArgs e)
        {
            SqlDataSource1.InsertParameters["ParentId"].DefaultValue = "0";
            SqlDataSource1.InsertParameters["Name"].DefaultValue = ((TextBox)FormView1.FindControl("tbxName")).Text;
            //生成代码
            string myCode = Lib.NewCode("RenlaTia_LoreKind", "");
            // With an empty parent Code, Lib.NewCode produces a top-level Code.
            SqlDataSource1.InsertParameters["Code"].DefaultValue = myCode;
            SqlDataSource1.InsertParameters["OrderNo"].DefaultValue = ((TextBox)FormView1.FindControl("tbxOrderNo")).Text;
            SqlDataSource1.InsertParameters["Total"].DefaultValue = ((TextBox)FormView1.FindControl("tbxTotal")).Text;
            // The checkbox state is passed as the string "True" or "False".
            SqlDataSource1.InsertParameters["Censor"].DefaultValue = ((CheckBox)FormView1.FindControl("cbxCensor")).Checked.ToString();
            // Each rule is stored as a pair: the hidden field carries the rule value and the text
            // box the text shown for it.
            SqlDataSource1.InsertParameters["RuleRead"].DefaultValue = ((HiddenField)FormView1.FindControl("hdfRead")).Value;
            SqlDataSource1.InsertParameters["RuleReadText"].DefaultValue = ((TextBox)FormView1.FindControl("tbxRead")).Text;
            SqlDataSource1.InsertParameters["RuleWrite"].DefaultValue = ((HiddenField)FormView1.FindControl("hdfWrite")).Value;
            SqlDataSource1.InsertParameters["RuleWriteText"].DefaultValue = ((TextBox)FormView1.FindControl("tbxWrite")).Text;
            SqlDataSource1.InsertParameters["RuleModify"].DefaultValue = ((HiddenField)FormView1.FindControl("hdfModify")).Value;
            SqlDataSource1.InsertParameters["RuleModifyText"].DefaultValue = ((TextBox)FormView1.FindControl("tbxModify")).Text;
            SqlDataSource1.InsertParameters["RuleManage"].DefaultValue = ((HiddenField)FormView1.FindControl("hdfManage")).Value;
            SqlDataSource1.InsertParameters["RuleManageText"].DefaultValue = ((TextBox)FormView1.FindControl("tbxManage")).Text;

            try
            {
                SqlDataSource1.Insert();
                ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('成功：当前分类增加成功！');</script>");
                // The rebuild happens only after a successful insert; the prior selection is read
                // before the tree is cleared.
                string strSelectNodeValue = TreeView1.SelectedValue;
                TreeView1.Nodes.Clear();
                PopulateTreeView(TreeView1, "RenlaTia_LoreKind", "", strSelectNodeValue);
            }
            catch (Exception)
            {
                // On failure the exception propagates, with no alert and no rebuild.
                throw;
            }
        }
    }
}
