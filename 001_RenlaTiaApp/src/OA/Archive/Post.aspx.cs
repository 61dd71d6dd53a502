/*
 * Backs an archive editing page whose client script calls three static page methods. save inserts
 * or updates an archive's subject, kind and body; load returns one archive as JSON and sets its
 * Censor flag; unlock clears that flag. Every statement is built as SQL text, with values
 * quote-doubled by SqlText. Access is limited by ArchiveRule, which repeats the sender,
 * kind-manager or rule-list test used by the download handler. The hidden kind field is seeded
 * from the query string on first load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace RenlaTia.App.OA.Archive
{
    public partial class Post : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                hdfKind.Value = Request.QueryString["Kind"];
            }
        }

        /// <summary>
        /// Null becomes an empty string and each single quote is doubled, so a value can sit
        /// between quotes in SQL text; for example, it's becomes it''s.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 权限条件（同 File.ashx）：发文人、分类管理人或分类的该权限列表包含当前用户
        /// </summary>
        private static string ArchiveRule(string FieldName)
        {
            // FieldName chooses which kind rule column is handed to Web.Lib.MyRule. Kinds are
            // matched through a subquery, so callers need no join.
            string user = HttpContext.Current.User.Identity.Name;
            return "(Addresser = '" + SqlText(user) + "' OR Kind IN (SELECT Code FROM RenlaTia_ArchiveKind WHERE RenlaTia_ArchiveKind.RuleManage = '" + SqlText(user) + "' OR " + Web.Lib.MyRule(FieldName, user, 0) + "))";
        }

        [System.Web.Services.WebMethod]
        public static int save(string id, string subject, string kind, string body)
        {
            Dictionary<string, string> userData = (System.Collections.Generic.Dictionary<string, string>)HttpContext.Current.Session["userData"];

            // An empty id means a new archive. Team is fixed to xls, BodySize is the body's
            // character count, and the sender and sender name come from the session's userData.
            if (String.IsNullOrEmpty(id))
            {
                return Lib.INS("RenlaTia_Archive", "Subject,Team,Kind,Body,BodySize,Addresser,AddresserText,SendTime", "'" + SqlText(subject) + "','xls','" + SqlText(kind) + "','" + SqlText(body) + "'," + body.Length + ",'" + SqlText(userData["user"].ToString()) + "','" + SqlText(userData["name"].ToString()) + "',getdate()");
            }
            else
            {
                // An update matches only rows the user may write to. The sender and send time are
                // reset to the current user and the current time on every save.
                return Lib.UPD("RenlaTia_Archive", 
                "Subject = '" + SqlText(subject) + "',Kind = '" + SqlText(kind) + "',Body = '" + SqlText(body) + "',BodySize = " + body.Length + ",Addresser = '" + SqlText(userData["user"].ToString()) + "',AddresserText = '" + SqlText(userData["name"].ToString()) + "',SendTime = getdate()", "Id = '" + SqlText(id) + "' AND " + ArchiveRule("RenlaTia_ArchiveKind.RuleWrite"));
            }
        }

        [System.Web.Services.WebMethod]
        public static string load(string id)
        {
            DataRow row = Lib.GetFields("RenlaTia_Archive", "Subject,Body,Kind,Censor", "Id = '" + SqlText(id) + "' AND " + ArchiveRule("RenlaTia_ArchiveKind.RuleRead"));
            if (row == null)
            {
                return "{\"error\":\"该信息不存在可能被删除！\"}";
            }
            // Censor is set only while it is false, so repeated loads issue no second update. That
            // update carries no rule because the row was just read under one.
            if (!Convert.ToBoolean(row["Censor"]))
            {
                Lib.UPD("RenlaTia_Archive", "Censor = 1", "Id = '" + SqlText(id) + "'");
            }
            return "{\"subject\":\"" + Web.Lib.FmtJson(row["Subject"].ToString()) + "\",\"body\":\"" + Web.Lib.FmtJson(row["Body"].ToString()) + "\",\"kind\":\"" + Web.Lib.FmtJson(row["Kind"].ToString()) + "\"}";
        }

        [System.Web.Services.WebMethod]
        public static int unlock(string id)
        {
            // Counterpart of load: resets Censor to 0 on a row the user may read and returns
            // Lib.UPD's result.
            return Lib.UPD("RenlaTia_Archive", "Censor = 0", "Id = '" + SqlText(id) + "' AND " + ArchiveRule("RenlaTia_ArchiveKind.RuleRead"));
        }
    }
}
