/*
 * Page and page methods that show a single Lore item to the current user. GetDetail and getData
 * look up a row only when it has Censor = 1 and the item's kind passes the read rule for the
 * current user name. They return hand-built JSON whose "error" text is set when no row matches.
 * The server-rendered FormView path instead turns the bound row's non-empty attachment slots into
 * a client-side file list, and may disable copying. Both the FormView path and setData record the
 * view through Lib.MyView.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Web.Services;
using Web;

namespace RenlaTia.App.OA.Lore
{
    public partial class View : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected SqlDataSource SqlDataSource1;
        protected FormView FormView1;

        [WebMethod]
        public static string GetDetail(string id)
        {
            // int.Parse throws on a non-numeric id, so only a number is placed into the WHERE
            // text. Line breaks are removed from Body in SQL before it is escaped for JSON.
            DataRow dr = Lib.GetFields("RenlaTia_Lore INNER JOIN RenlaTia_LoreKind ON RenlaTia_Lore.Kind = RenlaTia_LoreKind.Code", "RenlaTia_Lore.Subject,REPLACE(RenlaTia_Lore.Body,'\r\n','') AS Body", "RenlaTia_Lore.Censor = 1 AND RenlaTia_Lore.Id = " + int.Parse(id) + " AND " + Web.Lib.MyRule("RenlaTia_LoreKind.RuleRead", HttpContext.Current.User.Identity.Name, 1));
            if (dr == null) return "{\"data\":\"\",\"error\":\"该信息不存在可能被删除！\"}";
            return "{\"subject\":\"" + Web.Lib.FmtJson(dr["Subject"].ToString()) + "\",\"body\":\"" + Web.Lib.FmtJson(dr["Body"].ToString()) + "\"}";
        }
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        protected void hdfUser_Init(object sender, EventArgs e)
        {
            ((HiddenField)sender).Value = User.Identity.Name;
        }
        /// <summary>
        /// Adds a Recipients condition to the declarative SELECT before it runs, limiting which
        /// rows the FormView can bind for the current user.
        /// </summary>
        protected void SqlDataSource1_Init(object sender, EventArgs e)
        {
            SqlDataSource1.SelectCommand += " AND " + Web.Lib.MyRule("Recipients", User.Identity.Name, 2);
        }
        protected void FormView1_DataBound(object sender, EventArgs e)
        {
            // DataItem is null when no row was bound, and then no script is registered and no view
            // is recorded.
            if (FormView1.DataItem != null)
            {
                StringBuilder sb = new StringBuilder();
                DataRowView drv = (DataRowView)FormView1.DataItem;
                // Attachments live in fixed slots File0 to File9. A slot counts only when its name
                // column is non-empty, and the slot index becomes "fid" for the download handler.
                for (int i = 0; i <= 9; i++)
                {
                    if (!string.IsNullOrEmpty(drv["File" + i + "Name"].ToString()))
                    {
                        sb.Append((sb.Length == 0 ? "" : ",") + "{\"id\":\"" + drv["id"] + "\",\"fid\":" + i + ",\"fileName\":\"" + HttpUtility.JavaScriptStringEncode(drv["File" + i + "Name"].ToString()) + "\",\"fileSize\":\"" + Web.Lib.MaxUnit(Convert.ToInt64(drv["File" + i + "Size"])) + "\"}");
                    }
                }
                if(sb.Length > 0)
                {
                    // The client function linkFile receives the container id, the download handler
                    // path and the JSON array, so it must exist on the rendered page.
                    this.ClientScript.RegisterStartupScript(this.GetType(), "", "Files.innerHTML = '附件：';linkFile('Files','/App/OA/Lore/File.ashx',[" + sb + "]);", true);
                }
                // For rows with Priority set, the registered script blocks the context menu and
                // text selection in the browser.
                if(Convert.ToBoolean(drv["Priority"]))
                {
                    ClientScript.RegisterClientScriptBlock(this.GetType(), "", "document.oncontextmenu = new Function(\"event.returnValue=false;\");document.onselectstart = new Function(\"event.returnValue=false;\"); ", true);
                }
                Lib.MyView("RenlaTia_Lore", int.Parse(drv["Id"].ToString()), User.Identity.Name);
            }
        }
        [WebMethod]
        public static string getData(string id)
        {
            string from = "RenlaTia_Lore INNER JOIN RenlaTia_LoreKind ON RenlaTia_Lore.Kind = RenlaTia_LoreKind.Code";
            string fields = "RenlaTia_Lore.Id, RenlaTia_Lore.Subject, RenlaTia_Lore.Body, RenlaTia_Lore.AddresserText, SendTime, RenlaTia_Lore.File0Name, RenlaTia_Lore.File0Size,RenlaTia_Lore.File1Name,RenlaTia_Lore.File1Size,RenlaTia_Lore.File2Name,RenlaTia_Lore.File2Size,RenlaTia_Lore.File3Name,RenlaTia_Lore.File3Size,RenlaTia_Lore.File4Name,RenlaTia_Lore.File4Size,RenlaTia_Lore.File5Name,RenlaTia_Lore.File5Size,RenlaTia_Lore.File6Name,RenlaTia_Lore.File6Size,RenlaTia_Lore.File7Name,RenlaTia_Lore.File7Size,RenlaTia_Lore.File8Name,RenlaTia_Lore.File8Size,RenlaTia_Lore.File9Name,RenlaTia_Lore.File9Size";
            string where = "RenlaTia_Lore.Censor = 1 AND RenlaTia_Lore.Id = " + int.Parse(id) + " AND " + Web.Lib.MyRule("RenlaTia_LoreKind.RuleRead", HttpContext.Current.User.Identity.Name, 1);
            DataRow dr = Lib.GetFields(from, fields, where);
            if (dr == null) return "{\"data\":\"\",\"error\":\"该信息不存在可能被删除！\"}";
            //附件
            string files = "";
            // Each non-empty slot becomes an entry with a download URL built from the row id and
            // the slot index.
            for (int i = 0; i <= 9; i++)
            {
                if (!string.IsNullOrEmpty(dr["File" + i + "Name"].ToString()))
                {
                    files += (files == "" ? "" : ",") + "{\"fileUrl\": \"/app/oa/lore/file.ashx?id="+ dr["id"] + "&fid="+ i + "\", \"fileName\": \"" + Web.Lib.FmtJson(dr["File" + i + "Name"].ToString()) + "\", \"fileSize\": \"" + Web.Lib.MaxUnit(Convert.ToInt32(dr["File" + i + "Size"])) + "\"}";
                }
            }
            // Body is HTML-decoded before JSON escaping, so the client receives markup rather than
            // entity text.
            string body = HttpContext.Current.Server.HtmlDecode(dr["Body"].ToString());
            string foot = "发布人：" + dr["AddresserText"].ToString() + "　日期：" + dr["SendTime"].ToString();
            string strData = "{\"title\":\"" + Web.Lib.FmtJson(dr["Subject"].ToString()) + "\",\"body\":\"" + Web.Lib.FmtJson(body) + "\",\"file\":[" + files + "],\"foot\":\"" + Web.Lib.FmtJson(foot) + "\"}";
            return "{\"data\":" + strData + ",\"error\":\"\"}";
        }

        /// <summary>
        /// 设置阅读状态
        /// </summary>
        [WebMethod]
        public static string setData(string id)
        {
            // Records the view for the current user through the same Lib.MyView call that
            // FormView1_DataBound makes.
            Lib.MyView("RenlaTia_Lore", int.Parse(id), HttpContext.Current.User.Identity.Name);
            return "{\"data\":\"true\",\"error\":\"\"}";
        }
    }
}
