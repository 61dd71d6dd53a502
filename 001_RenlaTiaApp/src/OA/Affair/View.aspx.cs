/*
 * Page methods for viewing a single affair. getData returns its fields, step history and
 * attachment links as JSON. setData records through Lib.MyView that the current user has read it,
 * and setPrint adds one to RevertAmount. getData shows RevertAmount plus one as the number of the
 * print about to happen.
 */
#region Using

using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;

#endregion


namespace RenlaTia.App.OA.Affair
{
    /// <summary>
    /// 事务浏览
    /// </summary>
    public partial class View : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 获取事务资料
        /// </summary>
        /// <param name="id">事务ID</param>
        /// <returns>结果集</returns>
        [System.Web.Services.WebMethod]
        public static string getData(string id)
        {
            string sTable = "RenlaTia_Affair";
            // A row printed twice before reports itself as the 3rd printing.
            string sField = "Id, OrderNo, Team, Title, Subject, Body, Memo, Comment, AddresserText, SendTime, RevertAmount + 1 AS revertAmount, File0Name, File0Size,File1Name,File1Size,File2Name,File2Size,File3Name,File3Size,File4Name,File4Size,File5Name,File5Size,File6Name,File6Size,File7Name,File7Size,File8Name,File8Size,File9Name,File9Size";
            // The id is quoted after SqlText.
            string sWhere = "Id = '" + SqlText(id) + "'";
            DataRow dr = Lib.GetFields(sTable, sField, sWhere);
            // A missing or deleted id returns an error message with empty data.
            if (dr != null)
            {
                string sFile = "";
                // Only filled slots are listed, and each URL carries the slot index as fid.
                for (int i = 0; i <= 9; i++)
                {
                    if (!String.IsNullOrEmpty(dr["File" + i + "Name"].ToString()))
                    {
                        sFile += sFile == "" ? "" : ",";
                        sFile += "{\"fileUrl\": \"/app/oa/affair/file.ashx?id=" + dr["id"] + "&fid=" + i + "\", \"fileName\": \"" + Web.Lib.FmtJson(dr["File" + i + "Name"].ToString()) + "\", \"fileSize\": \"" + Web.Lib.MaxUnit(Convert.ToInt32(dr["File" + i + "Size"])) + "\"}";
                    }
                }
                // Memo and Comment go in as raw JSON. Memo must itself be valid JSON, and Comment
                // is the comma list of step objects built by Post.setData, which the brackets turn
                // into an array.
                string json = "{\"id\":\"" + dr["Id"].ToString() + "\",\"orderNo\":\"" + Web.Lib.FmtJson(dr["OrderNo"].ToString()) + "\",\"title\":\"" + Web.Lib.FmtJson(dr["Title"].ToString()) + "\",\"team\":\"" + Web.Lib.FmtJson(dr["Team"].ToString()) + "\",\"subject\":\"" + Web.Lib.FmtJson(dr["Subject"].ToString()) + "\",\"body\":\"" + Web.Lib.FmtJson(dr["Body"].ToString()) + "\",\"memo\":" + dr["Memo"].ToString() + ",\"comment\":[" + dr["Comment"].ToString() + "],\"file\":[" + sFile + "],\"addresserText\":\"" + Web.Lib.FmtJson(dr["addresserText"].ToString()) + "\",\"sendTime\":\"" + dr["sendTime"].ToString() + "\",\"print\":\"" + DateTime.Now.ToString("f") + " 第" + dr["revertAmount"].ToString() + "次打印\"}";
                return "{\"data\":" + json + ",\"error\":\"\"}";
            }
            else
            {
                return "{\"data\":\"\",\"error\":\"该信息不存在可能被删除！\"}";
            }
        }

        /// <summary>
        /// 确认接收
        /// </summary>
        /// <param name="id">事务ID</param>
        /// <returns>确认</returns>
        [System.Web.Services.WebMethod]
        public static string setData(string id)
        {
            // int.Parse throws on a non-numeric id; otherwise the reply is always true.
            Lib.MyView("RenlaTia_Affair", int.Parse(id), System.Web.HttpContext.Current.User.Identity.Name);
            return "{\"data\":\"true\",\"error\":\"\"}";
        }

        [System.Web.Services.WebMethod]
        public static string setPrint(string id)
        {
            // The counter is increased in SQL, so the new value does not depend on what this
            // request read earlier.
            Lib.SetField("RenlaTia_Affair", "RevertAmount = RevertAmount + 1", "Id = '" + SqlText(id) + "'");
            return "{\"data\":\"true\",\"error\":\"\"}";
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
