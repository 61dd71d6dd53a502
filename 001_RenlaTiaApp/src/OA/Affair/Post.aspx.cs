/*
 * Page methods behind the affair submission form; each is called from script and returns a JSON
 * string. The kind table drives the form: getKind lists the kinds the user may write, getFlow
 * returns a kind's settings and seal image, and getNode and getClerk choose the next node and its
 * default handler. Attachments live in ten slots on an affair row that can exist before the form
 * is saved. getData finds the user's row with no subject, setAttach copies library files into it,
 * delFile clears a slot, and setData fills in the rest and sets censor to 1. The Session userData
 * dictionary supplies the user's account, name and kind.
 */
#region Using

using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Collections.Generic;
using System.IO;


#endregion


namespace RenlaTia.App.OA.Affair
{
    /// <summary>
    /// 公文办理
    /// </summary>
    public partial class Post : System.Web.UI.Page
    {
        #region 控件

        /// <summary>
        /// Each init writes a new GUID, so the value is fresh on every request, postbacks included.
        /// </summary>
        protected void guid_Init(object sender, EventArgs e)
        {
            ((HiddenField)sender).Value = System.Guid.NewGuid().ToString();
        }

        [System.Web.Services.WebMethod]
        public static string getKind()
        {
            // Lib.MyCode filters the kind table by its RuleWrite column for the current user.
            string json = Web.Lib.ToJson(Lib.MyCode("RenlaTia_AffairKind", "RuleWrite", (System.Web.HttpContext.Current.User.Identity.Name), 0));
            return "{\"data\":" + json + ",\"error\":\"\"}";
        }

        /// <summary>
        /// 获取事务属性
        /// </summary>
        /// <param name="code">类型代码</param>
        /// <returns>结果集</returns>
        [System.Web.Services.WebMethod]
        public static string getFlow(string code)
        {
            // The code is quoted after SqlText. The seal is only embedded when ImageType is not
            // empty, as a data URI of the form data:<type>;base64,<bytes>.
            DataRow dr = Lib.GetFields("RenlaTia_AffairKind", "Target,Total,Priority,RuleList,RuleModify,Comment,Memo,Image,ImageType", "Code = '" + SqlText(code) + "'");
            string imageBase64 = "";
            if (dr["ImageType"].ToString() != "")
            {
                imageBase64 = "data:" + dr["ImageType"].ToString() + ";base64," + Convert.ToBase64String((byte[])dr["Image"]);
            }
            // memo and tip (the Comment column) go through FmtJson, so quotes and line breaks in
            // them stay valid JSON.
            string json = "{\"target\":\"" + dr["Target"].ToString() + "\",\"priority\":\"" + dr["Priority"].ToString() + "\",\"ruleList\":\"" + dr["RuleList"].ToString() + "\",\"ruleModify\":\"" + dr["RuleModify"].ToString() + "\",\"memo\":\"" + Web.Lib.FmtJson(dr["memo"].ToString()) + "\",\"tip\":\"" + Web.Lib.FmtJson(dr["Comment"].ToString()) + "\",\"seal\":\"" + imageBase64 + "\"}";
            return "{\"data\":" + json + ",\"error\":\"\"}";
        }

        /// <summary>
        /// 获取事务节点
        /// </summary>
        /// <param name="node">本级节点</param>
        /// <param name="nextNode">下一步可能的办理人</param>
        /// <returns>结果集</returns>
        [System.Web.Services.WebMethod]
        public static string getNode(string node, string nextNode)
        {
            string json = "";
            // Only an empty nextNode asks Lib.NextNode for the node after node. Otherwise nextNode
            // is treated as a comma list of codes. A null list becomes NULL in CodeList, so the IN
            // clause matches no rows.
            if (nextNode == "")
            {
                json = Lib.NextNode("RenlaTia_AffairKind", node);
            }
            else
            {
                json = Web.Lib.ToJson(Lib.GetTable("RenlaTia_AffairKind", "Code,Name", "Code in (" + CodeList(nextNode) + ")"));
            }
            return "{\"data\":" + json + ",\"error\":\"\"}";
        }

        /// <summary>
        /// 获取事务节点默认办理人
        /// </summary>
        /// <param name="nextNode">节点</param>
        /// <returns>办理人结果集</returns>
        [System.Web.Services.WebMethod]
        public static string getClerk(string nextNode)
        {
            // The Session dictionary is indexed only when RuleWrite is 0, 1 or 2.
            Dictionary<string, string> user = (Dictionary<string, string>)System.Web.HttpContext.Current.Session["userData"];
            DataRow dr = Lib.GetFields("RenlaTia_AffairKind", "RuleWrite,RuleWriteText", "Code = '" + SqlText(nextNode) + "'");
            string handler = dr["RuleWrite"].ToString();
            string handlerText = dr["RuleWriteText"].ToString();
            //RuleWrite : 0=申请人 1=直属领导 2=分管领导 3=各部门领导 4=总院领导
            if (handler == "0")
            {
                // 0 returns the applicant, that is, the current user's account and display name.
                handler = user["user"].ToString();
                handlerText = user["name"].ToString();
            }
            else if (handler == "1" || handler == "2")
            {
                // 1 or 2 is passed as the level to GetDirector, which gives the account at index 0
                // and the name at index 1. Any other RuleWrite value is returned unchanged,
                // together with RuleWriteText.
                string[] director = Web.Lib.GetDirector(user["user"].ToString(), user["kind"].ToString(), int.Parse(handler));
                handler = director[0];
                handlerText = director[1];
            }
            string json = "{\"clerk\":\"" + Web.Lib.FmtJson(handler) + "\",\"clerkText\":\"" + Web.Lib.FmtJson(handlerText) + "\"}";
            return "{\"data\":" + json + ",\"error\":\"\"}";
        }

        [System.Web.Services.WebMethod]
        public static string getData()
        {
            string sTable = "RenlaTia_Affair";
            // A draft row is one owned by the user whose Subject is still null. TOP 1 returns a
            // single such row.
            string sField = "TOP 1 Id, File0Name, File0Size,File1Name,File1Size,File2Name,File2Size,File3Name,File3Size,File4Name,File4Size,File5Name,File5Size,File6Name,File6Size,File7Name,File7Size,File8Name,File8Size,File9Name,File9Size";
            string sWhere = "Subject Is Null AND Addresser = @p0";
            DataTable dt = Web.Lib.GetTable("SELECT " + sField + " FROM " + sTable + " WHERE " + sWhere, System.Web.HttpContext.Current.User.Identity.Name);
            DataRow dr = dt.Rows.Count > 0 ? dt.Rows[0] : null;
            if (dr != null)
            {
                string sFile = "";
                // Empty slots are skipped, so each fid is the slot index and not the list
                // position. Files in slots 0 and 3 give fid=0 and fid=3.
                for (int i = 0; i <= 9; i++)
                {
                    if (!String.IsNullOrEmpty(dr["File" + i + "Name"].ToString()))
                    {
                        sFile += sFile == "" ? "" : ",";
                        sFile += "{\"fileUrl\": \"/app/oa/affair/file.ashx?id=" + dr["id"] + "&fid=" + i + "\", \"fileName\": \"" + Web.Lib.FmtJson(dr["File" + i + "Name"].ToString()) + "\", \"fileSize\": \"" + Web.Lib.MaxUnit(Convert.ToInt32(dr["File" + i + "Size"])) + "\"}";
                    }
                }
                string json = "{\"id\":\"" + dr["Id"].ToString() + "\",\"file\":[" + sFile + "]}";
                return "{\"data\":" + json + ",\"error\":\"\"}";
            }
            else
            {
                // With no draft row, data is an empty string and error carries the message.
                return "{\"data\":\"\",\"error\":\"没有查找到临时附件！\"}";
            }
        }

        /// <summary>
        /// 提交申请表单
        /// </summary>
        /// <param name="id">事务ID</param>
        /// <param name="kind">类型</param>
        /// <param name="nodeText">节点名称</param>
        /// <param name="team">主送ID</param>
        /// <param name="title">文头</param>
        /// <param name="subject">标题</param>
        /// <param name="body">正文</param>
        /// <param name="memo">附加信息</param>
        /// <param name="orderNo">期号√</param>
        /// <param name="recipients">抄送人</param>
        /// <param name="recipientsText">抄送人名称</param>
        /// <returns>成功或报错</returns>
        [System.Web.Services.WebMethod]
        public static string setData(string id, string kind, string nodeText, string team, string title, string subject, string body, string memo, string orderNo, string recipients, string recipientsText)
        {
            string data = "";
            string error = "";
            Dictionary<string, string> user = (Dictionary<string, string>)System.Web.HttpContext.Current.Session["userData"];
            // The first history step has index 0, records the current user as clerk with the
            // result 提交 (submit), and uses yyyy-MM-dd HH:mm for the date.
            string comment = "{\"index\":0,\"node\":\"" + Web.Lib.FmtJson(kind) + "\",\"nodeText\":\"" + Web.Lib.FmtJson(nodeText) + "\",\"clerk\":\"" + Web.Lib.FmtJson(user["user"]) + "\",\"clerkText\":\"" + Web.Lib.FmtJson(user["name"]) + "\",\"date\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "\",\"result\":\"提交\",\"opinion\":\"\"}";
            // Any non-empty orderNo is discarded and replaced by the kind's counter. RuleList
            // "007" with RuleListText "A-" gives orderNo "A-007" and stores "008"; PadLeft keeps
            // the stored width. int.Parse throws if RuleList is not numeric.
            if (!string.IsNullOrEmpty(orderNo))
            {
                //如果用户填写了期号，期号自增1
                DataRow dr = Lib.GetFields("RenlaTia_AffairKind", "RuleList,RuleListText", "Code = '" + SqlText(kind) + "'");
                orderNo = System.Convert.ToString(dr["RuleList"]);
                Lib.SetField("RenlaTia_AffairKind", "RuleList = '" + System.Convert.ToString(int.Parse(orderNo) + 1).PadLeft(orderNo.Length, '0') + "'", "Code = '" + SqlText(kind) + "'");
                orderNo = dr["RuleListText"].ToString() + orderNo;
            }
            // With no id a new row is inserted. Otherwise the existing row, for example a draft
            // created by an attachment upload, is updated.
            if (string.IsNullOrWhiteSpace(id))
            {
                //新记录
                if (Lib.Insert("RenlaTia_Affair", "kind, team, title, subject, body, memo, comment, orderNo, recipients, recipientsText, addresser, addresserText, censor", "'" + SqlText(kind) + "','" + SqlText(team) + "','" + SqlText(title) + "','" + SqlText(subject) + "','" + SqlText(body) + "','" + SqlText(memo) + "','" + SqlText(comment) + "','" + SqlText(orderNo) + "','" + SqlText(recipients) + "','" + SqlText(recipientsText) + "','" + SqlText(user["user"]) + "','" + SqlText(user["name"]) + "',1"))
                {
                    data = "数据保存成功！";
                }
                else
                {
                    error = "数据保存失败！";
                }
            }
            else
            {
                //老记录submit
                if (Lib.SetField("RenlaTia_Affair", "kind = '" + SqlText(kind) + "', team = '" + SqlText(team) + "', title = '" + SqlText(title) + "', subject = '" + SqlText(subject) + "', body = '" + SqlText(body) + "', memo = '" + SqlText(memo) + "', comment = (CASE WHEN comment IS NULL THEN '' ELSE comment + ',' END) + '" + SqlText(comment) + "', orderNo = '" + SqlText(orderNo) + "', recipients = '" + SqlText(recipients) + "', recipientsText = '" + SqlText(recipientsText) + "', addresser = '" + SqlText(user["user"]) + "', addresserText = '" + SqlText(user["name"]) + "', censor = 1", "id = '" + SqlText(id) + "'"))
                {
                    data = "数据保存成功！";
                }
                else
                {
                    error = "数据保存失败！";
                }
            }
            // data and error are fixed messages or empty, so they are inserted without FmtJson.
            return "{\"data\":\"" + data + "\",\"error\":\"" + error + "\"}";
        }

        [System.Web.Services.WebMethod]
        public static string setAttach(string id, string srcId)
        {
            string json = "";
            int i = 0;
            // IdList reduces srcId to numbers. A file-library row is returned only if the user
            // added it, manages its kind, or passes the RuleRead rule. Only the File0 columns of
            // each source row are copied.
            DataTable dtSrc = Web.Lib.GetTable("SELECT Id,File0,File0Name,File0Type,File0Size FROM RenlaTia_File WHERE Id IN (" + IdList(srcId) + ") AND (Addresser = @p0 OR Kind IN (SELECT Code FROM RenlaTia_FileKind WHERE RuleManage = @p0 OR " + Web.Lib.MyRule("RuleRead", System.Web.HttpContext.Current.User.Identity.Name, 0) + "))", System.Web.HttpContext.Current.User.Identity.Name);
            // i counts the source rows already used. With an empty id, the first source file
            // creates a new affair row in slot 0 and its identity becomes id.
            if (i < dtSrc.Rows.Count && id == "")
            {
                //对空事务添加附件时
                string sql = "INSERT INTO RenlaTia_Affair (Addresser,File0,File0Name,File0Type,File0Size) VALUES(@Addresser,@File,@FileName,@FileType," + dtSrc.Rows[i]["File0Size"] + "); SELECT SCOPE_IDENTITY()";
                SqlConnection conn = new SqlConnection(Lib.ConnRenlaTia);
                SqlCommand cmd = new SqlCommand(sql, conn);
                try
                {
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    // The 600-second timeout allows for large binary copies.
                    cmd.CommandTimeout = 600;
                    cmd.Parameters.Add("@File", SqlDbType.Image);
                    cmd.Parameters["@File"].Value = dtSrc.Rows[i]["File0"];
                    cmd.Parameters.AddWithValue("@Addresser", System.Web.HttpContext.Current.User.Identity.Name);
                    cmd.Parameters.AddWithValue("@FileName", dtSrc.Rows[i]["File0Name"]);
                    cmd.Parameters.AddWithValue("@FileType", dtSrc.Rows[i]["File0Type"]);
                    // SCOPE_IDENTITY returns the id of the row just inserted. Because id is then
                    // non-empty, the next block continues with the remaining files.
                    id = cmd.ExecuteScalar().ToString();
                    json = "{\"id\":\"" + id + "\",\"fid\":\"0\",\"fileName\":\"" + Web.Lib.FmtJson(dtSrc.Rows[i]["File0Name"].ToString()) + "\",\"fileSize\":\"" + Web.Lib.MaxUnit(Convert.ToInt32(dtSrc.Rows[i]["File0Size"])) + "\"}";
                    i++;
                }
                catch (Exception)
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
            // The remaining files fill empty slots in order. Slot names are read once before the
            // loop, and j advances after each fill. Files left over when the slots run out are
            // neither copied nor reported.
            if (i < dtSrc.Rows.Count && id != "")
            {
                //非首次添加附件时
                DataRow dr = Lib.GetFields("RenlaTia_Affair", "File0Name,File1Name,File2Name,File3Name,File4Name,File5Name,File6Name,File7Name,File8Name,File9Name", "id = '" + SqlText(id) + "'");
                for (int j = 0; j <= 9; j++)
                {
                    if (i < dtSrc.Rows.Count && String.IsNullOrEmpty(dr["File" + j + "Name"].ToString()))
                    {
                        // Column names are built from the numeric j, and the size is written as a
                        // quoted string.
                        string sql = "UPDATE RenlaTia_Affair SET File" + j + " = @File,File" + j + "Name = @FileName,File" + j + "Type = @FileType,File" + j + "Size = '" + dtSrc.Rows[i]["File0Size"] + "' WHERE id = @Id";
                        SqlConnection conn = new SqlConnection(Lib.ConnRenlaTia);
                        SqlCommand cmd = new SqlCommand(sql, conn);
                        try
                        {
                            cmd.CommandTimeout = 600;
                            if (conn.State != ConnectionState.Open)
                            {
                                conn.Open();
                            }
                            cmd.Parameters.Add("@File", SqlDbType.Image);
                            cmd.Parameters["@File"].Value = dtSrc.Rows[i]["File0"];
                            cmd.Parameters.AddWithValue("@FileName", dtSrc.Rows[i]["File0Name"]);
                            cmd.Parameters.AddWithValue("@FileType", dtSrc.Rows[i]["File0Type"]);
                            cmd.Parameters.AddWithValue("@Id", id);
                            // ExecuteScalar runs the UPDATE; its result is ignored.
                            cmd.ExecuteScalar();
                            // Entries are joined with commas. Here fid is a bare number, while the
                            // insert branch writes it as the string "0".
                            if (json == "")
                            {
                                json = "{\"id\":\"" + id + "\",\"fid\":" + j + ",\"fileName\":\"" + Web.Lib.FmtJson(dtSrc.Rows[i]["File0Name"].ToString()) + "\",\"fileSize\":\"" + Web.Lib.MaxUnit(Convert.ToInt32(dtSrc.Rows[i]["File0Size"])) + "\"}";
                            }
                            else
                            {
                                json += ",{\"id\":\"" + id + "\",\"fid\":" + j + ",\"fileName\":\"" + Web.Lib.FmtJson(dtSrc.Rows[i]["File0Name"].ToString()) + "\",\"fileSize\":\"" + Web.Lib.MaxUnit(Convert.ToInt32(dtSrc.Rows[i]["File0Size"])) + "\"}";
                            }
                            i++;
                        }
                        catch (Exception)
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
                }
            }

            // Unlike the other methods, this returns a bare JSON array with no data/error
            // envelope. If nothing was copied it returns [].
            return '[' + json + ']';
        }

        //删除附件File
        [System.Web.Services.WebMethod]
        public static bool delFile(string id, string fid)
        {
            int fileIndex, affairId;
            // A non-numeric id or fid returns false without touching the database.
            if (!int.TryParse(fid, out fileIndex) || !int.TryParse(id, out affairId))
            {
                return false;
            }
            // && short-circuits, so the slot is cleared only when a row with that id belongs to
            // the caller. The file, name and type are set to NULL and the size to 0.
            return Web.Lib.GetTable("SELECT Id FROM RenlaTia_Affair WHERE Id = @p0 AND Addresser = @p1", affairId, System.Web.HttpContext.Current.User.Identity.Name).Rows.Count > 0 && Lib.SetField("RenlaTia_Affair", "File" + fileIndex + " = NULL, File" + fileIndex + "Name = NULL, File" + fileIndex + "Type = NULL, File" + fileIndex + "Size = 0", "Id = " + affairId);
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 生成以逗号分隔的代码列表（逐项加引号）
        /// </summary>
        /// <param name="value">原始列表</param>
        /// <returns>SQL列表</returns>
        private static string CodeList(string value)
        {
            List<string> parts = new List<string>();
            // Null becomes an empty string. Each entry is trimmed of spaces and single quotes and
            // then quoted again, so " a, 'b' ," becomes 'a','b'.
            foreach (string s in (value ?? "").Split(','))
            {
                string code = s.Trim().Trim('\'').Trim();
                if (code != "")
                {
                    parts.Add("'" + SqlText(code) + "'");
                }
            }
            // An empty list becomes NULL, which keeps "IN (NULL)" valid SQL that matches nothing.
            return parts.Count == 0 ? "NULL" : string.Join(",", parts);
        }

        /// <summary>
        /// 生成以逗号分隔的数字ID列表
        /// </summary>
        /// <param name="value">原始列表</param>
        /// <returns>SQL列表</returns>
        private static string IdList(string value)
        {
            List<string> parts = new List<string>();
            foreach (string s in (value ?? "").Split(','))
            {
                long n;
                // Non-numeric entries are dropped, so "1, x, '3'" becomes 1,3.
                if (long.TryParse(s.Trim().Trim('\'').Trim(), out n))
                {
                    parts.Add(n.ToString());
                }
            }
            return parts.Count == 0 ? "NULL" : string.Join(",", parts);
        }
    }
}
