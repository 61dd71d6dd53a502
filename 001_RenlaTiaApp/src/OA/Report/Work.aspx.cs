/*
 * Backs the page where a recipient reads a report and writes or re-edits a reply. Replies are
 * stored in the report's Memo column as comma-joined JSON arrays of the form [stamp, user, name,
 * text...]. getData filters these per user, and setData appends to them or replaces one in place.
 * Writing a reply also adds the user to RuleWrite and RuleWriteText, and the pending lists exclude
 * forms whose RuleWrite holds the user, so a replied form leaves those lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;

namespace RenlaTia.App.OA.Report
{
    public partial class Work : System.Web.UI.Page
    {
        #region WebMethod
        /// <summary>
        /// 对指定记录进行操作
        /// </summary>
        /// <param name="id">记录编号</param>
        /// <returns></returns>
        [WebMethod]
        public static string getData(string id)
        {
            //读取数据
            DataRow report = Lib.GetFields("RenlaTia_Report", "id, subject, body, memo, addresser, addresserText, sendTime, convert(varchar(10),RevertTime,120) AS revertTime", "id = '" + SqlText(id) + "' AND (addresser = '" + SqlText(HttpContext.Current.User.Identity.Name) + "' OR " + Web.Lib.MyRule("Recipients", HttpContext.Current.User.Identity.Name, 0) + ")");//发文人或接收人（同 File.ashx）
            if (report != null)
            {
                string msg = "";
                // The sender sees all replies; anyone else sees only entries whose second element
                // is their user name.
                if (report["addresser"].ToString() == HttpContext.Current.User.Identity.Name)
                {
                    msg = report["memo"].ToString();
                }
                else
                {
                    // The 19-character first element matches the yyyy-MM-dd HH:mm:ss stamp that
                    // setData prepends; matching stops at the first ']' after the user name.
                    string s = "\\u005B\".{19}\",\"" + HttpContext.Current.User.Identity.Name + "\".*?]";
                    MatchCollection matches = Regex.Matches(report["Memo"].ToString(), "(" + s + ")");
                    foreach (Match match in matches)
                    {
                        if (msg.Length == 0)
                        {
                            msg = msg + match.Value;
                        }
                        else
                        {
                            msg = msg + "," + match.Value;
                        }
                    }
                }
                // memo is written unquoted inside brackets, so msg must be comma-joined JSON
                // arrays, and an empty msg yields []. report["RevertTime"] finds the revertTime
                // alias because DataRow column lookup ignores case.
                string data = "{\"id\":\"" + report["id"].ToString() + "\",\"subject\":\"" + Web.Lib.FmtJson(report["subject"].ToString()) + "\",\"body\":\"" + Web.Lib.FmtJson(report["body"].ToString()) + "\",\"memo\":[" + msg + "],\"addresser\":\"" + Web.Lib.FmtJson(report["addresser"].ToString()) + "\",\"addresserText\":\"" + Web.Lib.FmtJson(report["addresserText"].ToString()) + "\",\"sendTime\":\"" + report["sendTime"].ToString() + "\",\"revertTime\":\"" + report["RevertTime"].ToString() + "\"}";
                return "{\"data\":" + data + ",\"error\":\"\"}";
            }
            return "{\"data\":\"\",\"error\":\"该信息不存在可能被删除！\"}";
        }

        /// <summary>
        /// 添加或修改表单反馈
        /// </summary>
        /// <param name="id">表单编号</param>
        /// <param name="memo">反馈内容</param>
        /// <param name="memo0">原反馈内容</param>
        /// <returns></returns>
        [WebMethod]
        public static string setData(string id, string memo, string memo0)
        {
            string msg = "";
            string error = "";
            // Session userData must hold 'user' and 'name'; both are stamped into the entry and
            // added to RuleWrite and RuleWriteText.
            Dictionary<string, string> userData = (Dictionary<string, string>)HttpContext.Current.Session["userData"];
            string s = "\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"" + userData["user"].ToString() + "\",\"" + userData["name"].ToString() + "\",";
            // Inserts after the first character, which must be the opening bracket: ["ok"] becomes
            // ["<stamp>","u1","Name","ok"]. Quotes are doubled afterwards so the whole entry sits
            // inside a SQL literal.
            memo = memo.Insert(1, s).Replace("'", "''");
            if (string.IsNullOrEmpty(memo0))//新增
            {
                // Appends the new reply, preceded by a comma unless Memo is null, sets RevertTime
                // to now and increments RevertAmount. Each CASE adds the user only if ',user,' is
                // not already in the comma-wrapped list: RuleWrite 'a,b' becomes 'a,b,c' for user
                // c and stays 'a,b' for user b.
                if (Lib.SetField("RenlaTia_Report", "Memo = (CASE WHEN Memo IS NULL THEN '' ELSE Memo + ',' END) + '" + memo + "', RevertTime = getdate(), RevertAmount = ISNULL(RevertAmount,0) + 1, RuleWrite = (CASE WHEN ISNULL(RuleWrite,'') = '' THEN '" + SqlText(userData["user"].ToString()) + "' WHEN CHARINDEX('," + SqlText(userData["user"].ToString()) + ",',',' + RuleWrite + ',') = 0 THEN RuleWrite + '," + SqlText(userData["user"].ToString()) + "' ELSE RuleWrite END), RuleWriteText = (CASE WHEN ISNULL(RuleWriteText,'') = '' THEN '" + SqlText(userData["name"].ToString()) + "' WHEN CHARINDEX('," + SqlText(userData["name"].ToString()) + ",',',' + RuleWriteText + ',') = 0 THEN RuleWriteText + '," + SqlText(userData["name"].ToString()) + "' ELSE RuleWriteText END)", "Id = '" + SqlText(id) + "'"))
                {
                    msg = "数据保存成功！";
                }
                else
                {
                    error = "数据保存失败！";
                }
            }
            else if (!Regex.IsMatch(memo0, "^\\u005B\"[^\"]{19}\",\"" + Regex.Escape(userData["user"].ToString()) + "\",(\"([^\"\\\\]|\\\\.)*\",?)*]$"))//原反馈须是当前用户的一条反馈
            {
                // Reached when memo0 is not exactly one entry whose second element is the current
                // user; no SQL runs, so a caller can replace only one of their own replies.
                error = "数据保存失败！";
            }
            else //重新编辑
            {
                // REPLACE swaps every occurrence of the old entry for the new one, which carries a
                // fresh stamp; RevertTime and RevertAmount are left unchanged.
                if (Lib.SetField("RenlaTia_Report", "Memo = REPLACE(Memo,'" + memo0.Replace("'", "''") + "','" + memo + "'), RuleWrite = (CASE WHEN ISNULL(RuleWrite,'') = '' THEN '" + SqlText(userData["user"].ToString()) + "' WHEN CHARINDEX('," + SqlText(userData["user"].ToString()) + ",',',' + RuleWrite + ',') = 0 THEN RuleWrite + '," + SqlText(userData["user"].ToString()) + "' ELSE RuleWrite END), RuleWriteText = (CASE WHEN ISNULL(RuleWriteText,'') = '' THEN '" + SqlText(userData["name"].ToString()) + "' WHEN CHARINDEX('," + SqlText(userData["name"].ToString()) + ",',',' + RuleWriteText + ',') = 0 THEN RuleWriteText + '," + SqlText(userData["name"].ToString()) + "' ELSE RuleWriteText END)", "Id = '" + SqlText(id) + "'"))
                {
                    msg = "数据保存成功！";
                }
                else
                {
                    error = "数据保存失败！";
                }
            }

            // msg and error are fixed texts that need no escaping, and exactly one of them is
            // nonempty.
            return "{\"data\":\"" + msg + "\",\"error\":\"" + error + "\"}";
        }

        /// <summary>
        /// 查看表单的同时将其设为一阅读状态
        /// </summary>
        /// <param name="id">表单Id</param>
        /// <returns></returns>
        [WebMethod]
        public static string setView(string id)
        {
            // int.Parse throws on a non-numeric id; otherwise the reply is always true, whatever
            // MyView did.
            Lib.MyView("RenlaTia_Report", int.Parse(id), HttpContext.Current.User.Identity.Name);
            return "{\"data\":\"true\",\"error\":\"\"}";
        }
        #endregion

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
