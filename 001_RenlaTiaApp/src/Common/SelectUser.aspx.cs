/*
 * Code-behind for a user picker built on a TreeView. Organization nodes come from system_UserKind
 * and user leaves from system_UserDetail, and each level is loaded lazily through TreeNodePopulate
 * when a node is expanded. On every request, a session entry decides whether organization nodes
 * show checkboxes. The query-string "val" list pre-checks matching nodes. A search rebuilds the
 * second root node, and saving joins the checked nodes and hands them to a parent window through a
 * written script. Three static web methods return kinds, members or search hits as JSON text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

namespace RenlaTia.App.Common
{
    public class SelectUser : System.Web.UI.Page
    {
        //是否允许多选
        private bool Mass = false;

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
            //是否允许选择多个人员（回发时展开或搜索出的节点同样需要）
            Dictionary<string, string> userData = (Dictionary<string, string>)Session["userData"];
            // Multi-select is on when the session dictionary has a "mass" entry that is neither
            // empty nor "0". For example, "1" turns checkboxes on and "0" leaves them off. Mass is
            // set here on each request, before any populate method runs, so nodes built on
            // postback also pick it up.
            if (userData.ContainsKey("mass") && userData["mass"].ToString() != "" && userData["mass"].ToString() != "0")
            {
                Mass = true;
            }
            if (!IsPostBack)
            {
                // Only on the first request is the second root node (index 1) filled with
                // top-level organizations. Deeper levels come from TreeNodePopulate, and the
                // TreeView keeps built nodes across postbacks in view state.
                PopulateOrganization(TreeView1.Nodes[1]);
            }
        }

        /// <summary>
        /// Adds the child organizations of parentNode: codes that start with the parent value
        /// (asterisks stripped) and are exactly four characters longer. For example, parent "0001"
        /// matches "00010002" but not "000100020003". A value made only of asterisks becomes an
        /// empty prefix, so top-level four-character codes match. Users outside the System role
        /// also get the condition text from Web.Lib.MyRule added to the WHERE clause.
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
                    myNode.ImageUrl = "~/content/images/web/icon16Organization.png";
                    // PopulateOnDemand makes the TreeView raise TreeNodePopulate when this node is
                    // first expanded, so its children are queried only then.
                    myNode.PopulateOnDemand = true;
                    myNode.SelectAction = TreeNodeSelectAction.Expand;
                    // Organization checkboxes follow Mass, so organizations can be checked only in
                    // multi-select mode.
                    myNode.ShowCheckBox = Mass;
                    string val = Request.QueryString["val"];
                    // Wrapping both the list and the value in commas matches whole entries only.
                    // With val "01,0102", code "0102" is checked but "010" is not.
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
        /// Adds user leaves under parentNode. With an empty keyword, it lists users whose Kind
        /// equals the node value. With a keyword, it ignores the node and matches the trimmed
        /// keyword anywhere in TrueName or UserName. Both parameters are always added, and each
        /// query text uses only one of them. Directors sort first.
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
                    // Director must convert to a boolean. True selects the partner icon and false
                    // the plain user icon.
                    if (Convert.ToBoolean(sdr["Director"]))
                    {
                        myNode.ImageUrl = "~/content/images/web/icon16Partner.png";
                    }
                    else
                    {
                        myNode.ImageUrl = "~/content/images/web/icon16User.png";
                    }
                    // User leaves are not selectable. ShowCheckBox is left unset, so their
                    // checkbox follows the TreeView's ShowCheckBoxes setting.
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
        /// Sub-organizations are added before the node's users, so they appear above them. If the
        /// keyword box holds text at that moment, the users added are the keyword matches, not the
        /// node's members.
        /// </summary>
        protected void TreeView1_TreeNodePopulate(object sender, TreeNodeEventArgs e)
        {
            PopulateOrganization(e.Node);
            PopulateUser(e.Node);
        }

        protected void btn_Search_Click(object sender, EventArgs e)
        {

            // Clearing first stops new results from stacking on old ones. A keyword gives a flat
            // list of matching users; an empty box restores the top-level organizations.
            TreeView1.Nodes[1].ChildNodes.Clear();
            if (this.tbx_Keyword.Text.Trim() != "")
            {
                PopulateUser(TreeView1.Nodes[1]);
            }
            else
            {
                PopulateOrganization(TreeView1.Nodes[1]);
            }
        }

        protected void ddl_Expand_SelectedIndexChanged(object sender, EventArgs e)
        {
            // "-1" expands and "0" collapses the whole tree. Any other value leaves the tree as it
            // is.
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
        /// Joins the checked nodes, in TreeView order, into two parallel comma lists: values such
        /// as "u1,u2" and texts such as "A,B". Checked organization nodes are included too. It then
        /// writes a script that calls parent.parent.popup with the "frm" query value and both
        /// lists. Response.End stops the page markup from being sent after the script.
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
            // JavaScriptStringEncode escapes quotes and backslashes, so each piece stays inside
            // its single-quoted array entry.
            Response.Write("<script language='javascript'>parent.parent.popup(new Array('" + HttpUtility.JavaScriptStringEncode(Request.QueryString["frm"]) + "','" + HttpUtility.JavaScriptStringEncode(sKey) + "','" + HttpUtility.JavaScriptStringEncode(sVal) + "'));</script>");
            Response.End();
        }

        /// <summary>
        /// 获取人员分类信息用于树载入
        /// </summary>
        [System.Web.Services.WebMethod]
        public static string getKind()
        {
            // Lists kinds with Censor = 1 in code order. Each name is indented by one full-width
            // space per level below the top (Len/4-1, so an 8-character code gets one space). Each
            // row also carries its user count and fixed "false" checked and disabled flags, and
            // the result is wrapped as {"data":...,"error":""}.
            string jsonStr = Web.Lib.ToJson(Web.Lib.GetTable("system_UserKind", "code, Replicate('　',Len([Code])/4-1)+[Name] as name,(SELECT COUNT(*) FROM system_UserDetail WHERE Kind = system_UserKind.Code) AS total, 'false' AS checked, 'false' AS disabled"," Censor = 1 ORDER BY Code"));
            return "{\"data\":" + jsonStr + ",\"error\":\"\"}"; 
        }

        /// <summary>
        /// 获取与父编号相关的人员列表
        /// </summary>
        /// <param name="kind">根节点对应编号</param>
        [System.Web.Services.WebMethod]
        public static string getList(string kind)
        {
            // A null kind becomes an empty string. Single quotes are doubled so the value stays
            // inside the quoted SQL literal. No Censor filter is applied in this query.
            string jsonStr = Web.Lib.ToJson(Web.Lib.GetTable("system_UserDetail", "userName,trueName, kind, 'false' AS checked, 'false' AS disabled", "Kind = '" + (kind ?? "").Replace("'", "''") + "' ORDER BY Kind, trueName"));
            return "{\"data\":" + jsonStr + ",\"error\":\"\"}"; 
        }

        /// <summary>
        /// 搜索人员信息
        /// </summary>
        /// <param name="search">查询条件</param>
        [System.Web.Services.WebMethod]
        public static string search(string search)
        {
            // A null search becomes empty, which turns both LIKE patterns into '%%'. Every row
            // gets kind "0000" as a fixed value rather than its own Kind.
            string safeSearch = (search ?? "").Replace("'", "''");
            string jsonStr = Web.Lib.ToJson(Web.Lib.GetTable("system_UserDetail", "userName,trueName, '0000' AS kind, 'false' AS checked, 'false' AS disabled", "trueName LIKE '%" + safeSearch + "%' OR dbo.GetSpell(trueName) LIKE '%" + safeSearch + "%' ORDER BY trueName"));
            return "{\"data\":" + jsonStr + ",\"error\":\"\"}"; 
        }
    }
}
