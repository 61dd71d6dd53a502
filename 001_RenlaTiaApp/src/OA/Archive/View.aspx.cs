/*
 * Drives the archive browser: a tree of the kinds the user may read, a grid fed by SqlDataSource1
 * and restricted to readable or writable kinds, pager dropdowns, and copying of checked rows into
 * another kind. Each tree node's icon also marks whether its kind is writable, and Panel is shown
 * only when the selected kind carries the writable icon. hdfKind follows the selected kind's code.
 * The static methods getKind, getList and setAttach serve the same data as JSON for client script,
 * each applying the kind rule lists through Web.Lib.MyRule.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace RenlaTia.App.OA.Archive
{
    public partial class View : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // An empty Code matches every kind, and a selectVal of 0 makes PopulateTreeView
                // select the root node afterwards.
                this.PopulateTreeView(this.TreeView1.Nodes[0], "RenlaTia_ArchiveKind", "", "0");
                // PopulateTreeView sets this icon from the RuleWrite check, so Panel appears only
                // for a writable kind.
                if (this.TreeView1.SelectedNode != null && this.TreeView1.SelectedNode.ImageUrl == "~/Content/Images/web/icon16FolderStore.png")
                {
                    Panel.Visible = true;
                }
                else
                {
                    Panel.Visible = false;
                }
            }
        }

        /// <summary>
        /// Builds the kind tree under parentNode from rows whose Code starts with Code and that
        /// pass the read rule. Nodes are preallocated in an array indexed by Id and sized by the
        /// largest visible Id. Because of that, each row can be attached to its parent's node
        /// through ParentId in whatever order the rows arrive.
        /// </summary>
        private void PopulateTreeView(TreeNode parentNode, string tableName, string Code, string selectVal)
        {
            SqlConnection conn = new SqlConnection(Lib.ConnRenlaTia);

            //求知道最大二级菜单ID值，方便创建数组
            SqlCommand cmd0 = new SqlCommand("Select Max(Id) As count From " + tableName + " Where Censor = 1 AND Code Like '" + Code + "%' AND " + Web.Lib.MyRule("RuleRead", User.Identity.Name, 0), conn);

            //从数据库中读出菜单栏
            SqlCommand cmd = new SqlCommand("Select Id,ParentId,Code,Name,RuleRead,RuleWrite From " + tableName + " Where Censor = 1 AND Code Like '" + Code + "%' AND " + Web.Lib.MyRule("RuleRead", User.Identity.Name, 0) + " Order By Code", conn);
            
            try
            {
                if (conn.State != System.Data.ConnectionState.Open) conn.Open();

                object objTotal = cmd0.ExecuteScalar();
                // MAX over no rows yields DBNull, in which case no kind nodes are added.
                if (objTotal != DBNull.Value)
                {
                    int vTotal = (int)objTotal;
                    //如果没有数据则TreeView为空
                    TreeNode[] node = new TreeNode[vTotal + 1];
                    for (int i = 0; i < node.Length; i++)
                    {
                        node[i] = new TreeNode();
                    }

                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        int ParentId = (int)dr["ParentId"];
                        int Id = (int)dr["Id"];
                        node[Id].Text = dr["Name"].ToString();
                        node[Id].Value = dr["Code"].ToString();
                        node[Id].SelectAction = TreeNodeSelectAction.SelectExpand;
                        // A node whose code equals selectVal is selected and its code is copied to
                        // hdfKind.
                        if (selectVal != null && selectVal != "" && node[Id].Value == selectVal)
                        {
                            node[Id].Selected = true;
                            hdfKind.Value = selectVal;
                        }
                        // Writable kinds get the store icon and all others the share icon.
                        // Page_Load and TreeView1_SelectedNodeChanged compare this exact URL, so a
                        // change here must be made there too.
                        if (Web.Lib.InRule(dr["RuleWrite"].ToString().Trim(), User.Identity.Name, 0))
                        {
                            node[Id].ImageUrl = "~/Content/Images/web/icon16FolderStore.png";
                        }
                        else
                        {
                            node[Id].ImageUrl = "~/Content/Images/web/icon16FolderShare.png";
                        }
                        // ParentId 0 marks a top-level kind, which is added directly under
                        // parentNode.
                        if (ParentId == 0)
                        {
                            parentNode.ChildNodes.Add(node[Id]);
                        }
                        else
                        {
                            node[ParentId].ChildNodes.Add(node[Id]);
                        }
                    }
                    dr.Close();
                    dr.Dispose();

                    // With the default selectVal of 0, the root node itself becomes selected and
                    // its value goes to hdfKind.
                    if (TreeView1.Nodes.Count > 0 && selectVal == "0")
                    {
                        TreeView1.Nodes[0].Selected = true;
                        hdfKind.Value = TreeView1.Nodes[0].Value;
                    }
                }
            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                cmd0.Dispose();
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            } 
        }

        /// <summary>
        /// The rule and the ORDER BY are appended to the select command from markup, so that
        /// command must end where an AND condition can follow. This runs at Init, before the data
        /// source selects.
        /// </summary>
        protected void SqlDataSource1_Init(object sender, EventArgs e)
        {
            //绑定分类权限
            SqlDataSource1.SelectCommand += " AND (" + Web.Lib.MyRule("RenlaTia_ArchiveKind.RuleRead", User.Identity.Name, 0) + " OR " + Web.Lib.MyRule("RenlaTia_ArchiveKind.RuleWrite", User.Identity.Name, 0) + ")  ORDER BY RenlaTia_Archive.SendTime DESC";
        }

        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            // AffectedRows of the completed select is the number of rows returned, and it is shown
            // as the folder's document count.
            lbl_Total.Text = "当前文件夹共" + e.AffectedRows.ToString() + "个文档";
        }

        protected void TreeView1_SelectedNodeChanged(object sender, EventArgs e)
        {
            tbx_Keyword.Text = "";

            // This is the same icon test as in Page_Load, so Panel follows write permission on the
            // newly selected kind.
            if (TreeView1.SelectedNode.ImageUrl == "~/Content/Images/web/icon16FolderStore.png")
            {
                Panel.Visible = true;
            }
            else
            {
                Panel.Visible = false;
            }

            hdfKind.Value = TreeView1.SelectedValue;
        }

        protected void GridView1_RowDeleted(object sender, GridViewDeletedEventArgs e)
        {
            // e.Keys holds the grid's data key values, so File0Name must be among GridView1's
            // DataKeyNames or this line fails.
            Web.Lib.MyLog("应用日志", 1, "删除文件“" + e.Keys["File0Name"].ToString() + "”成功", "", Request.UserHostAddress, User.Identity.Name);
        }

        /// <summary>
        /// Read-only is set through the HTML attribute rather than the ReadOnly property. ASP.NET
        /// ignores posted values for ReadOnly text boxes, so a value set by client script still
        /// posts back this way.
        /// </summary>
        protected void tbxFile_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Attributes["readOnly"] = "true";
        }

        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Four Parent hops lead from the dropdown in the pager template to the GridView.
            // Moving the dropdown to another nesting level breaks this cast, and the same holds
            // for the two pager handlers below.
            GridView gv = (GridView)((DropDownList)sender).Parent.Parent.Parent.Parent;
            gv.PageSize = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }

        protected void ddlPageIndex_Init(object sender, EventArgs e)
        {
            DropDownList datasender = (DropDownList)sender;
            GridView gv = (GridView)datasender.Parent.Parent.Parent.Parent;
            // Values are zero-based page indexes and texts are one-based. For example, PageCount 3
            // gives values 0, 1 and 2, labelled page 1 of 3 through page 3 of 3.
            for (int i = 0; i < gv.PageCount; i++)
            {
                datasender.Items.Add(new ListItem("第" + (i + 1) + "页/共" + gv.PageCount + "页", i.ToString()));
            }
        }

        protected void ddlPageIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridView gv = (GridView)((DropDownList)sender).Parent.Parent.Parent.Parent;
            gv.PageIndex = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }

        protected void GridView1_DataBound(object sender, EventArgs e)
        {
            if (GridView1.Rows.Count > 0)
            {
                // GridView hides its pager when there is a single page. Forcing it visible keeps
                // the pager dropdowns available whenever rows exist.
                GridView1.BottomPagerRow.Visible = true;
            }
        }

        protected void ddlCopy_SelectedIndexChanged(object sender, EventArgs e)
        {
            DropDownList ddlCopy = sender as DropDownList;

            foreach (GridViewRow row in GridView1.Rows)
            {
                CheckBox sltBtn = row.FindControl("cbxCheck") as CheckBox;

                if (sltBtn.Checked == true)
                {
                    int index = row.RowIndex;
                    // Each checked row issues its own Insert through the markup's insert command,
                    // with the row's key as original_Id and the chosen kind as target.
                    SqlDataSource1.InsertParameters["original_Id"].DefaultValue = GridView1.DataKeys[index].Value.ToString();
                    SqlDataSource1.InsertParameters["Kind"].DefaultValue = ddlCopy.SelectedValue;
                    SqlDataSource1.Insert();
                }
            }

            // Resetting to the first item lets the same target be picked again and still raise
            // SelectedIndexChanged.
            ddlCopy.SelectedIndex = 0;
            // The alert is registered whether or not any row was checked.
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('成功：当前选中的文件复制成功，请到[个人文档]中查看！');</script>");
        }

        /// <summary>
        /// Copies the file columns of the listed archives into new rows of the given kind, owned by
        /// the session user, and returns how many rows were read for copying. Rows are copied only
        /// when the source kind is readable or writable and the target kind is writable; otherwise
        /// the query returns nothing and the result is 0.
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string setAttach(string kind, string srcId)
        {
            Dictionary<string, string> userData = (System.Collections.Generic.Dictionary<string, string>)HttpContext.Current.Session["userData"];
            string user = userData["user"].ToString();
            string name = userData["name"].ToString();

            // Only tokens that parse as integers reach the IN list, so " 3, x,5" becomes 3,5.
            string ids = String.Join(",", (srcId ?? "").Split(',').Select(s => s.Trim()).Where(s => { int n; return int.TryParse(s, out n); }).ToArray());
            //源文件须可读（同 getList），目标分类须可写（同 getKind）
            string rule = "(" + Web.Lib.MyRule("RenlaTia_ArchiveKind.RuleRead", user, 0) + " OR " + Web.Lib.MyRule("RenlaTia_ArchiveKind.RuleWrite", user, 0) + ")";
            // The EXISTS test depends only on the target kind, so it admits either all selected
            // rows or none. kind is passed along for @p0.
            DataTable dt = Web.Lib.GetTable("SELECT RenlaTia_Archive.Id,File0,File0Name,File0Type,File0Size FROM RenlaTia_Archive INNER JOIN RenlaTia_ArchiveKind ON RenlaTia_Archive.Kind = RenlaTia_ArchiveKind.Code WHERE RenlaTia_Archive.Id IN (" + ids + ") AND " + rule +
                " AND EXISTS (SELECT k.Code FROM RenlaTia_ArchiveKind k WHERE k.Code = @p0 AND " + Web.Lib.MyRule("k.RuleWrite", user, 0) + ")", kind ?? "");

            foreach (DataRow row in dt.Rows)
            {
                string SQLString = "INSERT INTO RenlaTia_Archive (Kind,Addresser,AddresserText,File0,File0Name,File0Type,File0Size,Censor) VALUES(@Kind,@User,@Name,@File,@FileName,@FileType,@FileSize,0)";

                // Each copied row gets its own connection and command, opened and disposed within
                // the iteration.
                SqlConnection conn = new SqlConnection(Lib.ConnRenlaTia);
                SqlCommand cmd = new SqlCommand(SQLString, conn);

                try
                {
                    if (conn.State != System.Data.ConnectionState.Open) conn.Open();
                    cmd.CommandTimeout = 600;
                    cmd.Parameters.Add("@File", SqlDbType.Image);
                    cmd.Parameters["@File"].Value = row["File0"];
                    cmd.Parameters.AddWithValue("@Kind", kind ?? "");
                    cmd.Parameters.AddWithValue("@User", user);
                    cmd.Parameters.AddWithValue("@Name", name);
                    cmd.Parameters.AddWithValue("@FileName", row["File0Name"]);
                    cmd.Parameters.AddWithValue("@FileType", row["File0Type"]);
                    cmd.Parameters.AddWithValue("@FileSize", row["File0Size"]);
                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception)
                {
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
            }

            // The count is of rows read; each of them was inserted unless an exception ended the
            // call first.
            return dt.Rows.Count.ToString();
        }

        [System.Web.Services.WebMethod]
        public static string getKind()
        {
            // name is indented by Len(Code)/4-1 ideographic spaces, so a 4-character code gets
            // none and an 8-character code gets one. total counts archives with a file in that
            // kind, write is 1 only when the write rule matches, and the ORDER BY rides at the end
            // of the filter argument.
            string kinds = Web.Lib.ToJson(Lib.GetTable("RenlaTia_ArchiveKind",
                "code, " + 
                "Replicate('　',Len([Code])/4-1)+[Name] as name," +
                "(SELECT COUNT(*) FROM RenlaTia_Archive WHERE File0Name IS NOT NULL AND Kind = RenlaTia_ArchiveKind.Code) AS total, " +
                "CASE WHEN " + Web.Lib.MyRule("RuleWrite", HttpContext.Current.User.Identity.Name, 0) + " THEN 1 ELSE null END AS write",
                Web.Lib.MyRule("RuleRead", HttpContext.Current.User.Identity.Name, 0) + " OR " + Web.Lib.MyRule("RuleWrite", HttpContext.Current.User.Identity.Name, 0) + 
                " Order By RuleManage, Code"));

            // The error field is always empty here, so failures surface as exceptions instead.
            return "{\"data\":" + kinds + ",\"error\":\"\"}";
        }

        [System.Web.Services.WebMethod]
        public static string getList(string kind, string search)
        {
            // Quotes are doubled because both values are placed inside SQL string literals.
            string safeKind = kind == null ? "" : kind.Replace("'", "''");
            string safeSearch = search == null ? "" : search.Replace("'", "''");

            // An empty kind makes the CASE return each row's own Kind, so every visible kind is
            // listed, while search is a substring match on the file name. fid=0 gives rows the
            // same shape as Upload's JSON items, and style 120 formats sendTime as yyyy-mm-dd
            // hh:mi:ss.
            string SQLString =
                "SELECT RenlaTia_Archive.id, fid=0, RenlaTia_Archive.File0Name AS fileName, dbo.MaxUnit(RenlaTia_Archive.File0Size) AS fileSize, RenlaTia_Archive.addresserText, CONVERT(VARCHAR(19),RenlaTia_Archive.SendTime,120) AS sendTime" +
                    ",RenlaTia_ArchiveKind.Code" +
                " " +
                "FROM RenlaTia_Archive INNER JOIN RenlaTia_ArchiveKind ON RenlaTia_Archive.Kind = RenlaTia_ArchiveKind.Code " +
                "WHERE RenlaTia_Archive.File0Name IS NOT NULL AND RenlaTia_Archive.Kind = (CASE WHEN '" + safeKind + "' = '' THEN RenlaTia_Archive.Kind ELSE '" + safeKind + "' END) AND RenlaTia_Archive.File0Name LIKE '%" + safeSearch + "%' AND (" + Web.Lib.MyRule("RenlaTia_ArchiveKind.RuleRead", HttpContext.Current.User.Identity.Name, 0) + " OR " + Web.Lib.MyRule("RenlaTia_ArchiveKind.RuleWrite", HttpContext.Current.User.Identity.Name, 0) + ")" +
                " " +
                "ORDER BY RenlaTia_Archive.SendTime Desc";

            string files = Web.Lib.ToJson(Lib.GetTable(SQLString));

            return "{\"data\":" + files + ",\"error\":\"\"}";
        }
    }
}
