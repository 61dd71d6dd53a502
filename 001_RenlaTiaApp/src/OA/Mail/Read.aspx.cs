/*
 * Displays a single mail to a user who is either a recipient or its sender. SqlDataSource1_Init
 * narrows the markup's select command before it runs. FormView1_DataBound turns the bound row's
 * ten attachment slots into a JSON array and hands it to the client-side linkFile, with
 * ReadFile.ashx as the download handler. The page methods getRead and setRead work without a
 * postback: getRead returns a mail from RenlaTia_MailSave as a {data, error} JSON string, and
 * setRead calls Lib.MyView for it.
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

namespace RenlaTia.App.OA.Mail
{
    public partial class Read : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void SqlDataSource1_Init(object sender, EventArgs e)
        {
            // This runs at Init, so the extra condition is on the select command before the
            // FormView binds. The markup command must end in a WHERE clause that this AND can
            // extend. Apostrophes in the name are doubled so it stays inside the SQL literal.
            SqlDataSource1.SelectCommand += " AND (" + Web.Lib.MyRule("Recipients", User.Identity.Name, 0) + " OR Addresser = '" + User.Identity.Name.Replace("'", "''") + "')";
        }

        protected void FormView1_DataBound(object sender, EventArgs e)
        {
            // DataItem is null when no visible row matched, and then no attachment script is
            // registered.
            if (FormView1.DataItem != null)
            {
                StringBuilder buf = new StringBuilder();
                DataRowView drv = (DataRowView)FormView1.DataItem;
                // Slots File0 to File9 are fixed columns, and only slots with a name become
                // entries. For example, with slots 0 and 3 filled the array holds two objects, one
                // with fid 0 and one with fid 3, both carrying the same id.
                for (int i = 0; i <= 9; i++)
                {
                    if (!string.IsNullOrEmpty(drv["File" + i + "Name"].ToString()))
                    {
                        // The comma is added only once the buffer already holds an object. Names
                        // are JavaScript-escaped because the JSON is placed inside a script block.
                        // The size is the text MaxUnit returns for the byte count.
                        buf.Append((buf.Length == 0 ? "" : ",") + "{\"id\":\"" + HttpUtility.JavaScriptStringEncode(drv["id"].ToString()) + "\",\"fid\":" + i + ",\"fileName\":\"" + HttpUtility.JavaScriptStringEncode(drv["File" + i + "Name"].ToString()) + "\",\"fileSize\":\"" + Web.Lib.MaxUnit(Convert.ToInt64(drv["File" + i + "Size"])) + "\"}");
                    }
                }
                if (buf.Length > 0)
                {
                    // The script is emitted only when at least one slot is filled, so a mail
                    // without attachments leaves the Files element untouched.
                    ClientScript.RegisterStartupScript(this.GetType(), "", "Files.innerHTML = '附件：';linkFile('Files','/App/OA/Mail/ReadFile.ashx',[" + buf + "]);", true);
                }
            }
        }

        [System.Web.Services.WebMethod]
        public static string getRead(string id)
        {
            string table = "RenlaTia_MailSave";
            string fields = "Id, Subject, Body, AddresserText, SendTime, File0Name, File0Size,File1Name,File1Size,File2Name,File2Size,File3Name,File3Size,File4Name,File4Size,File5Name,File5Size,File6Name,File6Size,File7Name,File7Size,File8Name,File8Size,File9Name,File9Size";
            // A null id becomes an empty string. The visibility rule is the same as in
            // SqlDataSource1_Init, and Censor = 1 is also required.
            string where = "Censor = 1 AND Id = '" + (id ?? "").Replace("'", "''") + "' AND (" + Web.Lib.MyRule("Recipients", HttpContext.Current.User.Identity.Name, 0) + " OR Addresser = '" + HttpContext.Current.User.Identity.Name.Replace("'", "''") + "')";
            DataRow row = Lib.GetFields(table, fields, where);
            // A missing or invisible mail yields an empty data value plus the error text, which is
            // the envelope callers read.
            if (row == null) return "{\"data\":\"\",\"error\":\"该信息不存在可能被删除！\"}";
            string file = "";
            for (int i = 0; i <= 9; i++)
            {
                if (!string.IsNullOrEmpty(row["File" + i + "Name"].ToString()))
                {
                    file += (file == "" ? "" : ",") + "{\"fileUrl\": \"/app/oa/mail/readfile.ashx?id=" + row["id"] + "&fid=" + i + "\", \"fileName\": \"" + HttpUtility.JavaScriptStringEncode(row["File" + i + "Name"].ToString()) + "\", \"fileSize\": \"" + Web.Lib.MaxUnit(Convert.ToInt32(row["File" + i + "Size"])) + "\"}";
                }
            }
            // Body is HTML-decoded first, and FmtJson then escapes it for the JSON string.
            string body = HttpContext.Current.Server.HtmlDecode(row["Body"].ToString());
            string foot = "发件人：" + row["AddresserText"].ToString() + "　日期：" + row["SendTime"].ToString();
            string data = "{\"title\":\"" + Web.Lib.FmtJson(row["Subject"].ToString()) + "\",\"body\":\"" + Web.Lib.FmtJson(body) + "\",\"file\":[" + file + "],\"foot\":\"" + Web.Lib.FmtJson(foot) + "\"}";
            return "{\"data\":" + data + ",\"error\":\"\"}";
        }

        [System.Web.Services.WebMethod]
        public static string setRead(string id)
        {
            // A null or non-numeric id makes int.Parse throw before MyView is called, so the
            // client sees a failed call rather than an error envelope.
            Lib.MyView("RenlaTia_MailSave", int.Parse(id), HttpContext.Current.User.Identity.Name);
            return "{\"data\":\"true\",\"error\":\"\"}";
        }
    }
}
