/*
 * Static web methods read and write RenlaTia_Affair and RenlaTia_AffairKind rows and answer with
 * JSON text for the affair processing form. getFlow, getNode and getClerk describe a workflow
 * step: its settings, the steps after it and who handles it. getData loads one affair with its ten
 * attachment slots and comment history, and setData saves the form and appends one comment object
 * that getData later returns inside an array. setAttach copies files from RenlaTia_File into free
 * slots, creating the affair when needed, and delFile empties a slot so it can be reused. Session
 * "userData" must hold "user", "name" and "kind" entries for getClerk and setData.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.Services;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

namespace RenlaTia.App.OA.Affair
{
    public class Work : System.Web.UI.Page
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        #region 方法
        [WebMethod]
        public static string getFlow(string code)
        {
            // The kind row is looked up by its code; the seal field stays empty unless ImageType
            // is non-empty.
            DataRow row = Lib.GetFields("RenlaTia_AffairKind", "Url,Target,Priority,RuleModify,RuleModifyText,Memo,Comment,Image,ImageType", "Code = '" + SqlText(code) + "'");
            string img = "";
            if (row["ImageType"].ToString() != "")
            {
                // Builds a data URI a browser can show directly: ImageType "image/png" gives
                // "data:image/png;base64,...". Image must hold a byte array whenever ImageType is
                // set.
                img = "data:" + row["ImageType"].ToString() + ";base64," + Convert.ToBase64String((byte[])row["Image"]);
            }

            string _data = "{\"priority\":\"" + row["Priority"].ToString() + "\",\"url\":\"" + row["Url"].ToString() + "\",\"target\":\"" + row["Target"].ToString() + "\",\"ruleModify\":\"" + row["RuleModify"].ToString() + "\",\"ruleModifyText\":\"" + row["RuleModifyText"].ToString() + "\",\"tip\":\"" + Web.Lib.FmtJson(row["Comment"].ToString()) + "\",\"seal\":\"" + img + "\"}";

            return "{\"data\":" + _data + ",\"error\":\"\"}";
        }

        [WebMethod]
        public static string getNode(string node, string nextNode)
        {
            string _data = "";
            // An empty nextNode asks Lib.NextNode for the steps that follow node; otherwise the
            // listed codes are looked up. A null nextNode is not equal to "" and takes the second
            // branch, where SqlCodes turns it into ''.
            if (nextNode == "")
            {
                _data = Lib.NextNode("RenlaTia_AffairKind", node);
            }
            else
            {
                _data = Web.Lib.ToJson(Lib.GetTable("RenlaTia_AffairKind", "Code,Name", "Code in (" + SqlCodes(nextNode) + ")"));
            }

            return "{\"data\":" + _data + ",\"error\":\"\"}";
        }

        [WebMethod]
        public static string getClerk(string nextNode)
        {
            Dictionary<string, string> arr = (Dictionary<string, string>)HttpContext.Current.Session["userData"];

            DataRow row = Lib.GetFields("RenlaTia_AffairKind", "RuleWrite,RuleWriteText", "Code = '" + SqlText(nextNode) + "'");
            string clerk = row["RuleWrite"].ToString();
            string notes = row["RuleWriteText"].ToString();

            // RuleWrite "1" or "2" is not a fixed clerk but a level passed to Web.Lib.GetDirector
            // with the session user and kind. Its first and second results replace the clerk and
            // clerk text; any other value is returned as stored.
            if (clerk == "1" || clerk == "2")
            {
                string[] t = Web.Lib.GetDirector(arr["user"].ToString(), arr["kind"].ToString(), int.Parse(clerk));
                clerk = t[0]; notes = t[1];
            }

            string _data = "{\"clerk\":\"" + Web.Lib.FmtJson(clerk) + "\",\"clerkText\":\"" + Web.Lib.FmtJson(notes) + "\"}";

            return "{\"data\":" + _data + ",\"error\":\"\"}";
        }

        [WebMethod]
        public static string getData(string id)
        {
            string table = "RenlaTia_Affair";
            string field = "Id,Kind,Team,Title,Subject,Body,Memo,Comment,AddresserText, SendTime, File0Name, File0Size,File1Name,File1Size,File2Name,File2Size,File3Name,File3Size,File4Name,File4Size,File5Name,File5Size,File6Name,File6Size,File7Name,File7Size,File8Name,File8Size,File9Name,File9Size";
            string where = "Id = '" + SqlText(id) + "'";
            DataRow row = Lib.GetFields(table, field, where);
            if (row != null)
            {
                string fl = "";
                // Slots 0 through 9 are checked and only named slots are listed. Each URL carries
                // the affair id and slot number, e.g. slot 3 of affair 15 gives
                // file.ashx?id=15&fid=3.
                for (int i = 0; i <= 9; i++)
                {
                    string _fileName = row["File" + i + "Name"].ToString();
                    if (!string.IsNullOrEmpty(_fileName))
                    {
                        fl = fl + (fl == "" ? "" : ",") + "{\"fileUrl\": \"/app/oa/affair/file.ashx?id=" + row["id"] + "&fid=" + i + "\", \"fileName\": \"" + Web.Lib.FmtJson(_fileName) + "\", \"fileSize\": \"" + Web.Lib.MaxUnit(Convert.ToInt32(row["File" + i + "Size"])) + "\"}";
                    }
                }

                // Memo is inserted without quotes and Comment between brackets, so Memo must
                // already hold JSON text and Comment a comma-joined run of JSON objects, which is
                // how setData appends them.
                string _data = "{\"id\":\"" + row["Id"].ToString() +
                    "\",\"kind\":\"" + Web.Lib.FmtJson(row["Kind"].ToString()) +
                    "\",\"team\":\"" + Web.Lib.FmtJson(row["Team"].ToString()) +
                    "\",\"title\":\"" + Web.Lib.FmtJson(row["Title"].ToString()) +
                    "\",\"subject\":\"" + Web.Lib.FmtJson(row["Subject"].ToString()) +
                    "\",\"body\":\"" + Web.Lib.FmtJson(row["Body"].ToString()) +
                    "\",\"memo\":" + row["Memo"].ToString() +
                    ",\"comment\":[" + row["Comment"].ToString() +
                    "],\"file\":[" + fl +
                    "],\"addresserText\":\"" + Web.Lib.FmtJson(row["AddresserText"].ToString()) +
                    "\",\"sendTime\":\"" + row["sendTime"].ToString() + "\"}";

                return "{\"data\":" + _data + ",\"error\":\"\"}";
            }
            else
            {
                return "{\"data\":\"\",\"error\":\"该信息不存在可能被删除！\"}";
            }
        }

        [WebMethod]
        public static string setData(string id, string index, string node, string nodeText, string team, string title, string subject, string memo, string result, string opinion, string recipients, string recipientsText)
        {
            string _data = "";
            string _error = "";

            Dictionary<string, string> arr = (Dictionary<string, string>)HttpContext.Current.Session["userData"];

            // One history entry: clerk and clerkText come from the session rather than the caller,
            // and the date is the server's local time to the minute.
            string comment = "{\"index\":\"" + Web.Lib.FmtJson(index) + "\",\"node\":\"" + Web.Lib.FmtJson(node) + "\",\"nodeText\":\"" + Web.Lib.FmtJson(nodeText) + "\",\"clerk\":\"" + Web.Lib.FmtJson(arr["user"]) + "\",\"clerkText\":\"" + Web.Lib.FmtJson(arr["name"]) + "\",\"date\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "\",\"result\":\"" + Web.Lib.FmtJson(result) + "\",\"opinion\":\"" + Web.Lib.FmtJson(opinion) + "\"}";

            string where = "id = '" + SqlText(id) + "'";//确定主键

            // && short-circuits, so the update runs only when the parameterized check finds the
            // affair and the Recipients condition admits the caller. The CASE appends with a
            // comma: a null comment becomes "{A}" after one save and "{A},{B}" after two.
            bool bo = Web.Lib.GetTable("SELECT Id FROM RenlaTia_Affair WHERE Id = @p0 AND " + Web.Lib.MyRule("Recipients", HttpContext.Current.User.Identity.Name, 0), id).Rows.Count > 0 && Lib.SetField("RenlaTia_Affair", "team = '" + SqlText(team) + "', title = '" + SqlText(title) + "', subject = '" + SqlText(subject) + "', memo = '" + SqlText(memo) + "', comment = (CASE WHEN comment IS NULL THEN '' ELSE comment + ',' END) + '" + SqlText(comment) + "', recipients = '" + SqlText(recipients) + "', recipientsText = '" + SqlText(recipientsText) + "', RevertTime = getdate()", where);

            if (bo)
            {
                _data = "数据保存成功！";
            }
            else
            {
                _error = "数据保存失败！";
            }

            // Both messages are fixed strings, so they go into the JSON without escaping.
            return "{\"data\":\"" + _data + "\",\"error\":\"" + _error + "\"}";
        }

        [WebMethod]
        public static string setAttach(string id, string srcId)
        {
            string _data = "";
            int srcIndex = 0;

            // SqlIds keeps only numeric ids. Rows come back only for files the caller added, or
            // whose kind names the caller in RuleManage or passes the RuleRead condition.
            DataTable tabAttach = Web.Lib.GetTable("SELECT Id,File0,File0Name,File0Type,File0Size FROM RenlaTia_File WHERE Id IN (" + SqlIds(srcId) + ") AND (Addresser = @p0 OR Kind IN (SELECT Code FROM RenlaTia_FileKind WHERE RuleManage = @p0 OR " + Web.Lib.MyRule("RuleRead", HttpContext.Current.User.Identity.Name, 0) + "))", HttpContext.Current.User.Identity.Name);

            // With no affair id and at least one file, the first row creates a new affair holding
            // that file in slot 0, and SCOPE_IDENTITY returns its id, e.g. "42". srcIndex then
            // moves to 1, so the next block starts with the second file.
            if (srcIndex < tabAttach.Rows.Count && id == "")//首项文件 且 Id 为空
            {
                string sql = "INSERT INTO RenlaTia_Affair (Addresser,File0,File0Name,File0Type,File0Size) VALUES(@Addresser,@File,@FileName,@FileType,@FileSize); SELECT SCOPE_IDENTITY()";
                System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(Lib.ConnRenlaTia);
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql, conn);

                try
                {
                    //以二进制的格式存入数据库
                    if (conn.State != System.Data.ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    cmd.CommandTimeout = 600;//配置命令执行的超时值
                    cmd.Parameters.Add("@File", System.Data.SqlDbType.Image);
                    cmd.Parameters["@File"].Value = tabAttach.Rows[srcIndex]["File0"];
                    cmd.Parameters.AddWithValue("@Addresser", HttpContext.Current.User.Identity.Name);
                    cmd.Parameters.AddWithValue("@FileName", tabAttach.Rows[srcIndex]["File0Name"]);
                    cmd.Parameters.AddWithValue("@FileType", tabAttach.Rows[srcIndex]["File0Type"]);
                    cmd.Parameters.AddWithValue("@FileSize", tabAttach.Rows[srcIndex]["File0Size"]);

                    id = cmd.ExecuteScalar().ToString();
                    _data = "{\"id\":\"" + id + "\",\"fid\":\"0\",\"fileName\":\"" + Web.Lib.FmtJson(tabAttach.Rows[srcIndex]["File0Name"].ToString()) + "\",\"fileSize\":\"" + Web.Lib.MaxUnit(Convert.ToInt32(tabAttach.Rows[srcIndex]["File0Size"])) + "\"}";
                    srcIndex++;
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

            // Runs after the insert as well as for a given id; slot 0 was just filled, so it reads
            // as taken and later files go to slot 1 onward.
            if (srcIndex < tabAttach.Rows.Count && id != "")
            {
                string where = "id = '" + SqlText(id) + "'";
                DataRow row = Lib.GetFields("RenlaTia_Affair", "File0Name,File1Name,File2Name,File3Name,File4Name,File5Name,File6Name,File7Name,File8Name,File9Name", where);

                for (int i = 0; i <= 9; i++)
                {
                    // Each empty slot, in order 0 to 9, takes the next source file; files left
                    // after slot 9 are neither stored nor listed. With slots 0 and 2 used and
                    // three files, the files land in slots 1, 3 and 4.
                    if (srcIndex < tabAttach.Rows.Count && string.IsNullOrEmpty(row["File" + i + "Name"].ToString()))
                    {
                        string sql2 = "UPDATE RenlaTia_Affair SET File" + i + " = @File,File" + i + "Name = @FileName,File" + i + "Type = @FileType,File" + i + "Size = @FileSize WHERE id = @Id";
                        // Each slot gets its own connection, closed and disposed in finally even
                        // when the update throws; the catch only rethrows.
                        System.Data.SqlClient.SqlConnection conn2 = new System.Data.SqlClient.SqlConnection(Lib.ConnRenlaTia);
                        System.Data.SqlClient.SqlCommand cmd2 = new System.Data.SqlClient.SqlCommand(sql2, conn2);

                        try
                        {
                            cmd2.CommandTimeout = 600;//配置命令执行的超时值

                            if (conn2.State != System.Data.ConnectionState.Open)
                            {
                                conn2.Open();
                            }

                            //以二进制的格式存入数据库
                            cmd2.Parameters.Add("@File", System.Data.SqlDbType.Image);
                            cmd2.Parameters["@File"].Value = tabAttach.Rows[srcIndex]["File0"];
                            cmd2.Parameters.AddWithValue("@FileName", tabAttach.Rows[srcIndex]["File0Name"]);
                            cmd2.Parameters.AddWithValue("@FileType", tabAttach.Rows[srcIndex]["File0Type"]);
                            cmd2.Parameters.AddWithValue("@FileSize", tabAttach.Rows[srcIndex]["File0Size"]);
                            cmd2.Parameters.AddWithValue("@Id", id);

                            cmd2.ExecuteScalar();

                            // Entries are joined with commas here and wrapped in brackets at
                            // return, giving a JSON array; with no matching files the result is
                            // "[]".
                            if (_data == "")
                            {
                                _data = "{\"id\":\"" + id + "\",\"fid\":" + i + ",\"fileName\":\"" + Web.Lib.FmtJson(tabAttach.Rows[srcIndex]["File0Name"].ToString()) + "\",\"fileSize\":\"" + Web.Lib.MaxUnit(Convert.ToInt32(tabAttach.Rows[srcIndex]["File0Size"])) + "\"}";
                            }
                            else
                            {
                                _data += ",{\"id\":\"" + id + "\",\"fid\":" + i + ",\"fileName\":\"" + Web.Lib.FmtJson(tabAttach.Rows[srcIndex]["File0Name"].ToString()) + "\",\"fileSize\":\"" + Web.Lib.MaxUnit(Convert.ToInt32(tabAttach.Rows[srcIndex]["File0Size"])) + "\"}";
                            }

                            srcIndex++;
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                        finally
                        {
                            cmd2.Dispose();
                            conn2.Close();
                            conn2.Dispose();
                        }
                    }
                }
            }

            return "[" + _data + "]";
        }

        [WebMethod]
        public static bool delFile(string id, string fid)
        {
            int index;
            // Only slot numbers 0 to 9 are accepted; "10", "-1" or "a" return false before any
            // query runs.
            if (!int.TryParse(fid, out index) || index < 0 || index > 9)
            {
                return false;
            }

            string where = "Id = '" + SqlText(id) + "'";
            // The caller must be the affair's Addresser or pass the Recipients condition. Clearing
            // the name makes getData skip the slot and lets setAttach fill it again; size is set
            // to 0 rather than NULL.
            bool bo = Web.Lib.GetTable("SELECT Id FROM RenlaTia_Affair WHERE Id = @p0 AND (Addresser = @p1 OR " + Web.Lib.MyRule("Recipients", HttpContext.Current.User.Identity.Name, 0) + ")", new object[] { id, HttpContext.Current.User.Identity.Name }).Rows.Count > 0 && Lib.SetField("RenlaTia_Affair", "File" + index + " = NULL, File" + index + "Name = NULL, File" + index + "Type = NULL, File" + index + "Size = 0", where);

            if (bo)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /* SQL 字符串转义 */
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /* 编码列表转为带引号的 SQL 字符串列表 */
        private static string SqlCodes(string codes)
        {
            List<string> list = new List<string>();
            // Each code is trimmed and has one pair of surrounding single quotes removed, with
            // doubled quotes undone, then is quoted again through SqlText. "A01, 'B02'" becomes
            // 'A01','B02', and an empty or null input yields ''.
            foreach (string s in (codes ?? "").Split(','))
            {
                string c = s.Trim();
                if (c.Length >= 2 && c.StartsWith("'") && c.EndsWith("'"))
                {
                    c = c.Substring(1, c.Length - 2).Replace("''", "'");
                }
                list.Add("'" + SqlText(c) + "'");
            }
            return string.Join(",", list.ToArray());
        }

        /* 仅保留数字编号列表 */
        private static string SqlIds(string ids)
        {
            List<string> list = new List<string>();
            foreach (string s in (ids ?? "").Split(','))
            {
                long n;
                // Only entries that parse as long are kept, so "12, 3a, 40" becomes 12,40. If none
                // parse the result is NULL, and IN (NULL) matches no rows.
                if (long.TryParse(s.Trim(), out n))
                {
                    list.Add(n.ToString());
                }
            }
            return list.Count > 0 ? string.Join(",", list.ToArray()) : "NULL";
        }
        #endregion
    }
}
