/*
 * Runs the file-library page. It shows a tree of manager groups and their folder categories, a
 * grid of files in the chosen folder, and static web methods that the page's scripts call for JSON
 * lists and for copying files between folders. On first load the tree gets one node per manager
 * group the user can reach. Expanding a group fires TreeView1_TreeNodePopulate, which adds that
 * group's folders and gives writable ones the store icon. That icon alone decides whether Panel is
 * shown, and hdfKind receives the selected node's value. Every query is narrowed by Lib.MyRule
 * read-or-write conditions for the current user.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Web;
using System.Data.SqlClient;

namespace RenlaTia.App.OA.Files
{
    public partial class View : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Focus is set on every request, postbacks included, so the keyword box stays active
            // after each round trip.
            tbx_Keyword.Focus();
            if (!IsPostBack)
            {
                // Only the first request builds the tree; on postbacks the TreeView keeps the
                // nodes it already has, including folders loaded on demand.
                PopulateTreeView(TreeView1.Nodes[0], "RenlaTia_FileKind");

                // At this point the selected node is the root chosen inside PopulateTreeView, so
                // the panel shows only if that root carries the store icon that writable folders
                // get.
                if (TreeView1.SelectedNode != null && TreeView1.SelectedNode.ImageUrl == "~/Content/Images/web/icon16FolderStore.png")
                {
                    Panel.Visible = true;
                }
                else
                {
                    Panel.Visible = false;
                }
            }
        }

        private void PopulateTreeView(TreeNode parentNode, string tableName)
        {
            SqlConnection MyConn = new SqlConnection(Lib.ConnRenlaTia);
            string sqlStr = "Select DISTINCT RuleManageText,RuleManage From " + tableName;
            // Lib.MyRule yields a SQL condition for the given column and user; the read and write
            // conditions are ORed, so either permission is enough.
            sqlStr += " Where " + Lib.MyRule("RuleRead", User.Identity.Name, 0) + " OR " + Lib.MyRule("RuleWrite", User.Identity.Name, 0);
            sqlStr += " Order By RuleManage";
            SqlCommand sm_read = new SqlCommand(sqlStr, MyConn);
            try
            {
                if (MyConn.State != ConnectionState.Open)
                {
                    MyConn.Open();
                }
                SqlDataReader read = sm_read.ExecuteReader();
                while (read.Read())
                {
                    TreeNode node = new TreeNode();
                    node.Text = read["RuleManageText"].ToString();
                    node.Value = read["RuleManage"].ToString();
                    node.Target = read["RuleManage"].ToString();
                    node.ImageUrl = "~/Content/Images/web/icon16User.png";
                    // With SelectAction None, clicking a group node never makes it
                    // TreeView1.SelectedNode, so selection changes come only from folder nodes or
                    // the root.
                    node.SelectAction = TreeNodeSelectAction.None;

                    // PopulateOnDemand makes the TreeNodePopulate event fire the first time the
                    // node is expanded, so each group's folder query runs only when needed.
                    node.PopulateOnDemand = true;
                    parentNode.ChildNodes.Add(node);
                }
                read.Close();
                read.Dispose();
                // Nodes[0] is the root, not a group node, so hdfKind starts with the root's value.
                if (TreeView1.Nodes.Count > 0)
                {
                    TreeView1.Nodes[0].Selected = true;
                    hdfKind.Value = TreeView1.Nodes[0].Value;
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                sm_read.Dispose();
                MyConn.Close();
                MyConn.Dispose();
            }
        }

        /// <summary>
        /// Fills an expanded group node with its folder categories. These are the RenlaTia_FileKind
        /// rows whose RuleManage equals the node's Target and that the user can read or write,
        /// ordered by OrderNo and then Code. Each folder node's Value is its Code, which becomes
        /// TreeView1.SelectedValue and then hdfKind when the folder is selected.
        /// </summary>
        protected void TreeView1_TreeNodePopulate(object sender, TreeNodeEventArgs e)
        {
            SqlConnection MyConn = new SqlConnection(Lib.ConnRenlaTia);
            SqlCommand sm_read = new SqlCommand("Select Id,Code,Name,RuleWrite,RuleManage From RenlaTia_FileKind Where RuleManage = @RuleManage AND (" + Lib.MyRule("RuleRead", User.Identity.Name, 0) + " OR " + Lib.MyRule("RuleWrite", User.Identity.Name, 0) + ") Order By OrderNo,Code", MyConn);
            // A null Target is bound as an empty string, which matches only rows whose RuleManage
            // is empty.
            sm_read.Parameters.AddWithValue("@RuleManage", e.Node.Target ?? "");
            try
            {
                if (MyConn.State != ConnectionState.Open)
                {
                    MyConn.Open();
                }
                SqlDataReader read = sm_read.ExecuteReader();
                while (read.Read())
                {
                    TreeNode node = new TreeNode();
                    node.Text = read["Name"].ToString();
                    node.Value = read["Code"].ToString();
                    node.Target = read["RuleManage"].ToString();
                    // Lib.InRule tests the row's RuleWrite value against the user. Writable
                    // folders get the store icon and read-only ones the share icon, and Page_Load
                    // and TreeView1_SelectedNodeChanged compare against the store icon to decide
                    // whether Panel is shown.
                    if (Lib.InRule(read["RuleWrite"].ToString(), User.Identity.Name, 0))
                    {
                        node.ImageUrl = "~/Content/Images/web/icon16FolderStore.png";
                    }
                    else
                    {
                        node.ImageUrl = "~/Content/Images/web/icon16FolderShare.png";
                    }
                    e.Node.ChildNodes.Add(node);
                }
                read.Close();
                read.Dispose();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                sm_read.Dispose();
                MyConn.Close();
                MyConn.Dispose();
            }
        }

        protected void SqlDataSource1_Init(object sender, EventArgs e)
        {
            // The select command declared in markup must end in a WHERE clause that this AND can
            // extend; the permission condition and the newest-first ordering are added at Init,
            // before any data binding uses the command.
            SqlDataSource1.SelectCommand += " AND (" + Lib.MyRule("RenlaTia_FileKind.RuleRead", User.Identity.Name, 0) + " OR " + Lib.MyRule("RenlaTia_FileKind.RuleWrite", User.Identity.Name, 0) + ")  ORDER BY RenlaTia_File.SendTime DESC";
        }
        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            // AffectedRows here is the number of rows the select returned; for example, 12 rows
            // shows the label with 12 as the file count.
            lbl_Total.Text = "当前文件夹共" + e.AffectedRows.ToString() + "个文档";
        }
        /// <summary>
        /// A new folder clears the keyword, shows Panel only for folders with the store icon, and
        /// copies the folder's Code into hdfKind.
        /// </summary>
        protected void TreeView1_SelectedNodeChanged(object sender, EventArgs e)
        {
            tbx_Keyword.Text = "";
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
            // e.Keys holds File0Name only if the grid lists it among its data keys; otherwise the
            // lookup returns null and ToString throws after the row is already deleted.
            Lib.MyLog("应用日志", 1, "删除文件“" + e.Keys["File0Name"].ToString() + "”成功", "", Request.UserHostAddress, User.Identity.Name);
        }
        /// <summary>
        /// Setting readOnly as an HTML attribute instead of the ReadOnly property blocks typing in
        /// the browser while ASP.NET still accepts the posted value, for example one filled in by
        /// script.
        /// </summary>
        protected void tbxFile_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Attributes["readOnly"] = "true";           //设置只读属性
        }

        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The four Parent steps must end at the GridView: in a pager template they pass the
            // cell, the pager row and the grid's inner table. If the markup nesting changes, the
            // as-cast gives null and the next line throws.
            GridView myGridView = (((DropDownList)sender).Parent.Parent.Parent.Parent) as GridView;
            myGridView.PageSize = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }

        /// <summary>
        /// Adds one entry per page, showing a one-based number and storing the zero-based index.
        /// For example, PageCount 3 gives the values "0", "1" and "2", shown as pages 1 of 3
        /// through 3 of 3.
        /// </summary>
        protected void ddlPageIndex_Init(object sender, EventArgs e)
        {
            DropDownList myPageIndex = sender as DropDownList;
            GridView MyGridView = ((myPageIndex.Parent.Parent.Parent.Parent) as GridView);
            for (int i = 0; i < MyGridView.PageCount; i++)
            {
                myPageIndex.Items.Add(new ListItem("第" + (i + 1) + "页/共" + MyGridView.PageCount + "页", i.ToString()));
            }
        }

        protected void ddlPageIndex_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridView myGridView = (((DropDownList)sender).Parent.Parent.Parent.Parent) as GridView;
            // The value is the zero-based index stored by ddlPageIndex_Init, which matches
            // GridView.PageIndex directly.
            myGridView.PageIndex = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }
        protected void GridView1_DataBound(object sender, EventArgs e)
        {
            if (GridView1.Rows.Count > 0)
            {
                // Forcing the bottom pager row visible keeps the page-size and page-index lists on
                // screen even when all rows fit on one page.
                GridView1.BottomPagerRow.Visible = true;
            }
        }

        /// <summary>
        /// Copies every checked row into the folder chosen in the list, calling
        /// SqlDataSource1.Insert once per checked row. The row's data key is passed as original_Id
        /// and the chosen Code as Kind.
        /// </summary>
        protected void ddlCopy_SelectedIndexChanged(object sender, EventArgs e)
        {
            DropDownList ddlCopy = sender as DropDownList;
            int i;
            foreach (GridViewRow gvr in GridView1.Rows)
            {
                if ((gvr.FindControl("cbxCheck") as CheckBox).Checked)
                {
                    i = gvr.RowIndex;
                    // Rows and DataKeys both cover only the current page, so RowIndex addresses
                    // the matching key.
                    SqlDataSource1.InsertParameters["original_Id"].DefaultValue = GridView1.DataKeys[i].Value.ToString();
                    SqlDataSource1.InsertParameters["Kind"].DefaultValue = ddlCopy.SelectedValue;
                    SqlDataSource1.Insert();
                }
            }
            // The list goes back to its first item so that choosing the same folder again counts
            // as a change and raises this event again.
            ddlCopy.SelectedIndex = 0;
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "<script>alert('成功：当前选中的文件复制成功，请到相关文件夹中查看！');</script>");
        }

        /// <summary>
        /// 用于文件拖拽上传
        /// </summary>
        /// <param name="kind">分类代码</param>
        /// <param name="srcId">源文件Id</param>
        /// <returns>文件总数</returns>
        [System.Web.Services.WebMethod]
        public static string setAttach(string kind, string srcId)
        {
            //取出Session中userData
            Dictionary<string, string> userData = (Dictionary<string, string>)System.Web.HttpContext.Current.Session["userData"];
            // The session must hold a userData dictionary with "user" and "name" entries; without
            // it the lookup throws before any permission check runs.
            string addresser = userData["user"].ToString();       //拟稿人
            string addresserText = userData["name"].ToString();   //拟稿人姓名
            // The identity name drives the permission checks, while the session values become the
            // author fields of the copied rows.
            string userName = HttpContext.Current.User.Identity.Name;
            //目标分类须有写入权限
            if (!(Lib.Count("RenlaTia_FileKind", "Code = '" + SqlText(kind) + "' AND (" + Lib.MyRule("RuleWrite", userName, 0) + ")") > 0))
            {
                // The same "0" also comes back when no source row qualifies, so the caller cannot
                // tell the two cases apart.
                return "0";
            }
            //源文件须位于有读取或写入权限的分类中
            DataTable aTable = Lib.GetTable("RenlaTia_File", "Id,File0,File0Name,File0Type,File0Size", "Id IN (" + IdList(srcId) + ") AND Kind IN (SELECT Code FROM RenlaTia_FileKind WHERE " + Lib.MyRule("RuleRead", userName, 0) + " OR " + Lib.MyRule("RuleWrite", userName, 0) + ")");
            //向数据库写入记录
            string strCmd;
            // Each source row is inserted on its own connection. For example, srcId "5, 7,x"
            // becomes the IN list "5,7", so at most two rows are copied, and only if their folders
            // are readable or writable.
            foreach (DataRow fRow in aTable.Rows)
            {
                strCmd = "INSERT INTO RenlaTia_File (Kind,Addresser,AddresserText,File0,File0Name,File0Type,File0Size,Censor)";
                strCmd += " VALUES(@Kind,@Addresser,@AddresserText,@File,@File0Name,@File0Type,@File0Size,0)";
                System.Data.SqlClient.SqlConnection cn = new System.Data.SqlClient.SqlConnection(Lib.ConnRenlaTia);
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(strCmd, cn);
                try
                {
                    if (cn.State != System.Data.ConnectionState.Open)
                    {
                        cn.Open();
                    }
                    cmd.CommandTimeout = 600;
                    // The content parameter is typed explicitly as Image, so the binary from File0
                    // is sent as image data instead of being inferred from the object.
                    System.Data.SqlClient.SqlParameter parms = new System.Data.SqlClient.SqlParameter("@File", SqlDbType.Image);
                    cmd.Parameters.Add(parms);
                    cmd.Parameters["@File"].Value = fRow["File0"];
                    cmd.Parameters.AddWithValue("@Kind", kind ?? "");
                    cmd.Parameters.AddWithValue("@Addresser", addresser);
                    cmd.Parameters.AddWithValue("@AddresserText", addresserText);
                    cmd.Parameters.AddWithValue("@File0Name", fRow["File0Name"].ToString());
                    cmd.Parameters.AddWithValue("@File0Type", fRow["File0Type"].ToString());
                    // The size is passed as the raw column value, so its database type carries
                    // over unchanged.
                    cmd.Parameters.AddWithValue("@File0Size", fRow["File0Size"]);
                    cmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    // A failure ends the loop and propagates, and rows inserted before it stay
                    // because no transaction wraps the loop.
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                    cn.Close();
                    cn.Dispose();
                }
            }
            // Returns the number of source rows found, which equals the number inserted when none
            // of the inserts threw.
            return aTable.Rows.Count.ToString();
        }

        /// <summary>
        /// Keeps only the comma-separated parts that parse as a long, rewritten by long.ToString.
        /// For example, " 12, 7 ,abc,,3" becomes "12,7,3", and null or input with nothing parseable
        /// becomes an empty string.
        /// </summary>
        private static string IdList(string ids)
        {
            List<string> list = new List<string>();
            if (ids != null)
            {
                foreach (string part in ids.Split(','))
                {
                    long id;
                    if (long.TryParse(part.Trim(), out id))
                    {
                        list.Add(id.ToString());
                    }
                }
            }
            return string.Join(",", list.ToArray());
        }

        private static string SqlText(string value)
        {
            // Doubling each single quote lets the value sit inside a quoted T-SQL literal; for
            // example, it's becomes it''s, and null becomes "".
            return value == null ? "" : value.Replace("'", "''");
        }

        [System.Web.Services.WebMethod]
        public static string getKind()
        {
            // Lists every category the user can read or write, ordered by RuleManage and Code.
            // Each name is indented with full-width spaces, Len(Code)/4-1 of them, so a
            // 4-character code gets none and an 8-character code gets one. total counts the files
            // in the category that have a name, and write is 1 when the user can write, otherwise
            // null.
            string strData = Lib.ToJson(Lib.GetTable("RenlaTia_FileKind", "code, Replicate('　',Len([Code])/4-1)+[Name] as name, ruleManageText,(SELECT COUNT(*) FROM RenlaTia_File WHERE File0Name IS NOT NULL AND Kind = RenlaTia_FileKind.Code) AS total, CASE WHEN " + Lib.MyRule("RuleWrite", HttpContext.Current.User.Identity.Name, 0) + " THEN 1 ELSE null END AS write", Lib.MyRule("RuleRead", HttpContext.Current.User.Identity.Name, 0) + " OR " + Lib.MyRule("RuleWrite", HttpContext.Current.User.Identity.Name, 0) + " Order By RuleManage, Code"));

            // Wraps the rows as {"data":[...],"error":""}, and this method always sends an empty
            // error.
            return "{\"data\":" + strData + ",\"error\":\"\"}";
        }

        [System.Web.Services.WebMethod()]
        public static string getList(string kind, string search)
        {
            // An empty kind, including a null one, makes the CASE compare Kind with itself, so
            // files from every permitted folder match. Percent and underscore in search still act
            // as LIKE wildcards. sendTime uses style 120, which gives yyyy-mm-dd hh:mi:ss, and fid
            // is always 0.
            string SQLstr = "SELECT RenlaTia_File.id, fid=0, RenlaTia_File.File0Name AS fileName, dbo.MaxUnit(RenlaTia_File.File0Size) AS fileSize, RenlaTia_File.addresserText, CONVERT(VARCHAR(19),RenlaTia_File.SendTime,120) AS sendTime,RenlaTia_FileKind.Code FROM RenlaTia_File INNER JOIN RenlaTia_FileKind ON RenlaTia_File.Kind = RenlaTia_FileKind.Code WHERE RenlaTia_File.File0Name IS NOT NULL AND RenlaTia_File.Kind = (CASE WHEN '" + SqlText(kind) + "' = '' THEN RenlaTia_File.Kind ELSE '" + SqlText(kind) + "' END) AND RenlaTia_File.File0Name LIKE '%" + SqlText(search) + "%' AND (" + Lib.MyRule("RenlaTia_FileKind.RuleRead", HttpContext.Current.User.Identity.Name, 0) + " OR " + Lib.MyRule("RenlaTia_FileKind.RuleWrite", HttpContext.Current.User.Identity.Name, 0) + ") ORDER BY RenlaTia_File.SendTime Desc";

            string strData = Lib.ToJson(Lib.GetTable(SQLstr));

            return "{\"data\":" + strData + ",\"error\":\"\"}";
        }
    }
}
