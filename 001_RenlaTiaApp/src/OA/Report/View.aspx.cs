/*
 * Serves a report-viewing page whose client script calls these static web methods. Access to a
 * report is limited by ReportRule (sender or recipient), and access to RenlaTia_File rows by
 * FileRule over the file kind table. getData joins the report's comment and reply entries into a
 * JSON array, showing a recipient only their own replies. load and unlock set and clear a Censor
 * flag on the file row with the same Id, while save inserts or updates a file record under the
 * caller's session identity.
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
    public partial class View : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Binding ddlKind only on the first request lets postbacks keep the user's selection.
            if (!IsPostBack)
            {
                ddlKind.DataBind();
            }
        }

        [WebMethod]
        public static Int32 save(string id, string subject, string kind, string body)
        {
            // Session userData must be present with 'user' and 'name' keys; they fill Addresser
            // and AddresserText.
            Dictionary<string, string> userData = (Dictionary<string, string>)HttpContext.Current.Session["userData"];
            if (string.IsNullOrEmpty(id))
            {
                // An empty id inserts a new row with Team 'xls'; BodySize is the body's character
                // count, not its byte count.
                return Lib.INS("RenlaTia_File", "Subject,Team,Kind,Body,BodySize,Addresser,AddresserText,SendTime", "'"+SqlText(subject)+"','xls','"+SqlText(kind)+"','"+SqlText(body)+"',"+body.Length+",'"+SqlText(userData["user"].ToString())+"','"+SqlText(userData["name"].ToString())+"',getdate()");
            }
            else
            {
                // The update applies only where FileRule("RuleWrite") grants the current user
                // write access, so an id the user cannot write changes no rows.
                return Lib.UPD("RenlaTia_File", "Subject = '"+SqlText(subject)+"',Kind = '"+SqlText(kind)+"',Body = '"+SqlText(body)+"',BodySize = "+body.Length+",Addresser = '"+SqlText(userData["user"].ToString())+"',AddresserText = '"+SqlText(userData["name"].ToString())+"',SendTime = getdate()", "Id = '" + SqlText(id) + "' AND " + FileRule("RuleWrite"));
            }
        }

        [WebMethod]
        public static string load(string id)
        {
            DataRow report = Lib.GetFields("RenlaTia_Report", "Subject,Comment,Memo", "Id = '"+SqlText(id)+"' AND " + ReportRule());
            if (report == null)
            {
                return "{\"error\":\"该信息不存在可能被删除！\"}";
            }
            // Runs only after the report check succeeds; without read rights on the file row the
            // update simply matches nothing.
            Lib.UPD("RenlaTia_File", "Censor = 1", "Id = '" + SqlText(id) + "' AND " + FileRule("RuleRead"));
            // Comment and Memo are joined with a comma only when Comment is nonempty; otherwise
            // Memo alone is used.
            string msg = string.IsNullOrEmpty(report["Comment"].ToString()) ? report["Memo"].ToString() : report["Comment"].ToString() + "," + report["Memo"].ToString();
            // Unlike getData, the joined entries are wrapped in brackets and returned as one
            // escaped string, and date is the server's current time.
            return "{\"subject\":\"" + Web.Lib.FmtJson(report["Subject"].ToString()) + "\",\"date\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\",\"body\":\"[" + Web.Lib.FmtJson(msg) + "]\"}";
        }

        [WebMethod]
        public static Int32 unlock(string id)
        {
            return Lib.UPD("RenlaTia_File", "Censor = 0", "Id = '" + SqlText(id) + "' AND " + FileRule("RuleRead"));
        }

        /// <summary>
        /// 获得指定数据
        /// </summary>
        /// <param name="id">记录编号</param>
        /// <returns></returns>
        [WebMethod]
        public static string getData(string id)
        {
            //读取数据
            DataRow report = Lib.GetFields("RenlaTia_Report", "id, subject, comment, memo, addresser, addresserText, sendTime, convert(varchar(10),RevertTime,120) AS revertTime", "id = '" + SqlText(id) + "' AND " + ReportRule());
            if (report != null)
            {
                string msg = "";
                // The sender sees every reply; any other user sees only their own.
                if (report["addresser"].ToString() == HttpContext.Current.User.Identity.Name)
                {
                    msg = report["memo"].ToString();
                }
                else
                {
                    // Matches one bracketed entry whose first element has 19 characters (the
                    // yyyy-MM-dd HH:mm:ss stamp written by Work.setData) and whose second element
                    // is the user name, up to the next ']'. With Memo
                    // ["S1","u1","A","hi"],["S2","u2","B","yo"], where S1 and S2 are such stamps,
                    // and user u2, msg becomes the second entry.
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
                // body is placed unquoted between [ and ] below, so Comment and each reply entry
                // must already be JSON array text.
                string body = string.IsNullOrEmpty(report["comment"].ToString()) ? msg : report["comment"].ToString() + (string.IsNullOrEmpty(msg) ? "" : ",") + msg;

                string data = "{\"id\":\"" + report["id"].ToString() + "\",\"subject\":\"" + Web.Lib.FmtJson(report["subject"].ToString()) + "\",\"body\":[" + body + "],\"addresserText\":\"" + Web.Lib.FmtJson(report["addresserText"].ToString()) + "\",\"sendTime\":\"" + report["sendTime"].ToString() + "\"}";
                return "{\"data\":" + data + ",\"error\":\"\"}";
            }
            return "{\"data\":\"\",\"error\":\"该信息不存在可能被删除！\"}";
        }

        /// <summary>
        /// 设置阅读
        /// </summary>
        /// <param name="id">记录编号</param>
        /// <returns></returns>
        [WebMethod]
        public static string setData(string id)
        {
            // int.Parse throws on a non-numeric id; otherwise the reply is always true.
            Lib.MyView("RenlaTia_Report", int.Parse(id), HttpContext.Current.User.Identity.Name);
            return "{\"data\":\"true\",\"error\":\"\"}";
        }

        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 表单权限条件（同 File.ashx）：发文人或接收人
        /// </summary>
        private static string ReportRule()
        {
            string user = HttpContext.Current.User.Identity.Name;
            // True when the current user sent the report or when the Web.Lib.MyRule condition on
            // Recipients holds.
            return "(Addresser = '" + SqlText(user) + "' OR " + Web.Lib.MyRule("Recipients", user, 0) + ")";
        }

        /// <summary>
        /// 文件柜文件权限条件（同 Files/File.ashx）：发文人、分类管理人或分类的该权限列表包含当前用户
        /// </summary>
        private static string FileRule(string FieldName)
        {
            string user = HttpContext.Current.User.Identity.Name;
            // FieldName selects the permission column of RenlaTia_FileKind (RuleRead or
            // RuleWrite), which is checked alongside the sender and the kind's manager.
            return "(Addresser = '" + SqlText(user) + "' OR Kind IN (SELECT Code FROM RenlaTia_FileKind WHERE RenlaTia_FileKind.RuleManage = '" + SqlText(user) + "' OR " + Web.Lib.MyRule("RenlaTia_FileKind." + FieldName, user, 0) + "))";
        }
    }
}
