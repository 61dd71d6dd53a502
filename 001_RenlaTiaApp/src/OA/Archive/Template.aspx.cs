/*
 * Shows the template records of RenlaTia_Template as a tree, lets FormView1 add or edit them
 * through SqlDataSource1, and serves a node's stored file as a download when the user clicks it.
 * PopulateTreeView builds the tree on first load and rebuilds it after every insert, update or
 * delete; after insert and update it reselects the previously selected Code. Insert and update
 * take the parent from the selected node, whose Target holds the row Id and whose Value holds the
 * Code. An uploaded file's bytes are parked in the session key RenlaTia_Template_Image by
 * ItemInserting or ItemUpdating. SqlDataSource1_ImageData later moves them into the @Image
 * parameter and empties the key, so the two must run in that order on the same request.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.IO;
using Web;

namespace RenlaTia.App.OA.Archive
{
    public partial class Template : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Code "" matches every row through the LIKE prefix, and "0" selects the first
                // root node once the tree is built.
                PopulateTreeView(TreeView1, "RenlaTia_Template", "", "0");
            }
        }

        private void PopulateTreeView(System.Web.UI.WebControls.TreeView myTreeView, string tableName, string Code, string selectVal)
        {
            SqlConnection sqlConnection = new SqlConnection(Lib.ConnRenlaTia);
            // Max(Id) sizes the node array so that each row's Id can serve directly as its index.
            // The MyRule result is appended as an extra WHERE condition in both queries, so both
            // see the same rows.
            SqlCommand Objcommand = new SqlCommand("Select Max(Id) As count From " + tableName + " Where Code Like '" + Code + "%' AND " + Lib.MyRule("RuleManage", User.Identity.Name, 2), sqlConnection);
            // Ordering by OrderNo then Code fixes the order in which siblings are added under
            // their parent.
            SqlCommand Famcommand = new SqlCommand("Select Id,ParentId,Code,Name,Target,ImageType From " + tableName + " Where Code Like '" + Code + "%' AND " + Lib.MyRule("RuleManage", User.Identity.Name, 2) + " Order By OrderNo,Code", sqlConnection);
            try
            {
                if (sqlConnection.State != System.Data.ConnectionState.Open)
                {
                    sqlConnection.Open();
                }
                object count = Objcommand.ExecuteScalar();
                // With no matching rows Max returns NULL, so nothing is built and the tree stays
                // empty.
                if (count != System.DBNull.Value)
                {
                    int TCount = (int)count;
                    // One slot per possible Id from 0 to Max(Id); for example, Max(Id) = 7 gives 8
                    // slots, indexes 0 to 7.
                    System.Web.UI.WebControls.TreeNode[] nodes = new System.Web.UI.WebControls.TreeNode[TCount + 1];
                    // Every slot is filled in advance so a child can be attached to its parent's
                    // node even when the parent row is read later. When a row's parent isn't among
                    // the returned rows, the row is attached to a node that never reaches the
                    // tree, and a parent Id above Max(Id) throws.
                    for (int I = 0; I < nodes.Length; I++)
                    {
                        nodes[I] = new System.Web.UI.WebControls.TreeNode();
                    }
                    SqlDataReader reader = Famcommand.ExecuteReader();
                    while (reader.Read())
                    {
                        int parent_id = (int)reader["ParentId"];
                        int son_id = (int)reader["Id"];
                        nodes[son_id].Text = reader["Name"].ToString();
                        // The tooltip uses Target when it has text, otherwise the value
                        // Lib.ToExtName gives for ImageType.
                        nodes[son_id].ToolTip = String.IsNullOrEmpty(reader["Target"].ToString()) ? Lib.ToExtName(reader["ImageType"].ToString()) : reader["Target"].ToString();
                        // Value carries the Code, which is read back as SelectedValue for new
                        // child codes, for the download lookup and for reselection after a
                        // rebuild.
                        nodes[son_id].Value = reader["Code"].ToString();
                        // Target stores the row Id, which FormView1_ItemInserting uses as the new
                        // record's ParentId.
                        nodes[son_id].Target = reader["Id"].ToString();
                        nodes[son_id].ImageUrl = "~/Content/Images/web/icon16Folder.png";
                        nodes[son_id].ExpandAll();
                        if (selectVal != null && selectVal != "")
                        {//注意：查找根节点不能在此查找，因为在停止递归前，可能还没有找到根节点就退出了
                            //当前要找的值
                            if (nodes[son_id].Value == selectVal)
                                nodes[son_id].Selected = true;
                        }
                        // ParentId 0 marks a root row.
                        if (parent_id == 0)
                        {
                            myTreeView.Nodes.Add(nodes[son_id]);
                        }
                        else
                        {
                            nodes[parent_id].ChildNodes.Add(nodes[son_id]);
                        }
                    }
                    reader.Close();
                    reader.Dispose();
                    if (TreeView1.Nodes.Count > 0)
                    {
                        // "0" is not compared against codes; it asks for the first root to be
                        // selected instead.
                        if (selectVal == "0")
                            TreeView1.Nodes[0].Selected = true;
                    }
                }

            }
            catch (System.Exception)
            {
                // Rethrows unchanged; the finally block still disposes both commands and closes
                // the connection.
                throw;
            }
            finally
            {
                Famcommand.Dispose();
                Objcommand.Dispose();

                sqlConnection.Close();
                sqlConnection.Dispose();
            }
        }

        protected void NameTextBox_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Focus();
        }
        protected void cbx_Censor_Init(object sender, EventArgs e)
        {
            ((CheckBox)sender).Checked = true;
        }
        /// <summary>
        /// New records start with order number 999.
        /// </summary>
        protected void OrderNoTextBox_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = "999";
        }
        /// <summary>
        /// Sets the HTML readonly attribute, so the browser shows the box as not editable while
        /// still posting its value.
        /// </summary>
        protected void Readonly_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Attributes["readonly"] = "true";
        }
        protected void SqlDataSource1_ImageData(object sender, SqlDataSourceCommandEventArgs e)
        {
            // Adds the staged file bytes as @Image and clears the session key so the same bytes
            // are not reused by a later command.
            SqlParameter p = new SqlParameter("@Image", System.Data.SqlDbType.Image);
            p.Value = Session["RenlaTia_Template_Image"];
            e.Command.Parameters.Add(p);
            Session["RenlaTia_Template_Image"] = null;
        }

        protected void FormView1_ItemInserting(object sender, FormViewInsertEventArgs e)
        {
            //取父节点的ParentID
            string NewParentId = "0";
            // SelectedNode is null when nothing is selected, so an insert needs a selected parent
            // node; its Target holds the parent's Id.
            NewParentId = TreeView1.SelectedNode.Target;
            SqlDataSource1.InsertParameters["ParentId"].DefaultValue = NewParentId;

            //取父节点的CODE
            string ParentCode = "";
            ParentCode = TreeView1.SelectedValue;
            // The new code is derived by Lib.NewCode from the parent's Code.
            string NewCode = Lib.NewCode("RenlaTia_Template", ParentCode);
            SqlDataSource1.InsertParameters["Code"].DefaultValue = NewCode;
            FileUpload fup = FormView1.FindControl("fupImage") as FileUpload;
            if (fup.HasFile)
            {
                // Only the bare file name is stored, without any client path.
                SqlDataSource1.InsertParameters["Url"].DefaultValue = Path.GetFileName(fup.FileName);
                // Target keeps the extension without its dot, so "plan.docx" gives "docx".
                SqlDataSource1.InsertParameters["Target"].DefaultValue = Path.GetExtension(fup.FileName).Replace(".", "");
                SqlDataSource1.InsertParameters["ImageType"].DefaultValue = fup.PostedFile.ContentType;
                Session["RenlaTia_Template_Image"] = fup.FileBytes; //二进制流 
            }
        }

        protected void FormView1_ItemInserted(object sender, FormViewInsertedEventArgs e)
        {
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('成功：当前模板增加成功！');</script>");
            // Read before Clear so the same Code can be reselected after the rebuild.
            string SelectVal = TreeView1.SelectedValue;
            TreeView1.Nodes.Clear();
            PopulateTreeView(TreeView1, "RenlaTia_Template", "", SelectVal);
        }

        protected void FormView1_ItemUpdating(object sender, FormViewUpdateEventArgs e)
        {
            CheckBox cbxImageEmpty = FormView1.FindControl("cbxImageEmpty") as CheckBox;
            // When the clear box is ticked, ImageType is set to the text "NULL" and Url and Target
            // to null, and no new bytes are staged.
            if (cbxImageEmpty.Checked)
            {
                SqlDataSource1.UpdateParameters["ImageType"].DefaultValue = "NULL";
                SqlDataSource1.UpdateParameters["Url"].DefaultValue = null;
                SqlDataSource1.UpdateParameters["Target"].DefaultValue = null;
            }
            else
            {
                FileUpload fup = FormView1.FindControl("fupImage") as FileUpload;
                // The file parameters and the staged bytes are only set when a file was actually
                // posted.
                if (fup.HasFile)
                {
                    SqlDataSource1.UpdateParameters["Url"].DefaultValue = Path.GetFileName(fup.FileName);
                    SqlDataSource1.UpdateParameters["Target"].DefaultValue = Path.GetExtension(fup.FileName).Replace(".", "");
                    SqlDataSource1.UpdateParameters["ImageType"].DefaultValue = fup.PostedFile.ContentType;
                    Session["RenlaTia_Template_Image"] = fup.FileBytes; //二进制流                
                }
            }
        }

        protected void FormView1_ItemUpdated(object sender, FormViewUpdatedEventArgs e)
        {
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('成功：当前模板修改成功！');</script>");
            string SelectVal = TreeView1.SelectedValue;
            TreeView1.Nodes.Clear();
            PopulateTreeView(TreeView1, "RenlaTia_Template", "", SelectVal);
        }

        protected void FormView1_ItemDeleted(object sender, FormViewDeletedEventArgs e)
        {
            // Logs before the tree is cleared, while SelectedNode still names the deleted
            // template.
            Lib.MyLog("应用日志", 1, "删除模板“" + TreeView1.SelectedNode.Text + "”成功", "", Request.UserHostAddress, User.Identity.Name);
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('成功：当前模板删除成功！');</script>");
            TreeView1.Nodes.Clear();
            // After a delete the tree is rebuilt selecting the node with Code "0001", if one
            // exists.
            PopulateTreeView(TreeView1, "RenlaTia_Template", "", "0001");
        }

        protected void TreeView1_SelectedNodeChanged(object sender, EventArgs e)
        {
            if (Request.Form["__EVENTTARGET"] != TreeView1.UniqueID) return;//只在用户点选节点时下载（Mono 在代码选中节点时也引发此事件）
            // Single quotes in the Code are doubled to keep it inside the SQL string literal.
            DataRow dr = Lib.GetFields("RenlaTia_Template", "Name, Target, Image, ImageType", "Code = '" + TreeView1.SelectedValue.Replace("'", "''") + "'");
            // Nodes without stored bytes do nothing, leaving the page to render normally.
            if (dr != null && dr["Image"] != DBNull.Value)
            {
                Response.Clear();
                Response.Buffer = true;
                Response.ContentType = "APPLICATION/OCTET-STREAM";
                // The download name is Name plus an extension taken from Target, or from ImageType
                // when Target is empty; Name "Plan" with Target "xlsx" gives "Plan.xlsx",
                // URL-encoded.
                Response.AddHeader("content-disposition", "attachment;filename=" + HttpUtility.UrlEncode(dr["Name"].ToString() + "." + (String.IsNullOrEmpty(dr["Target"].ToString()) ? Lib.ToExtName(dr["ImageType"].ToString()) : dr["Target"].ToString())));
                Response.BinaryWrite((Byte[])dr["Image"]);//二进制流 
                // Response.End stops the page so no page markup is appended to the file.
                Response.End();
            }
        }
    }
}
