/*
 * Shows a mail from RenlaTia_Mail to a recipient or its sender and acts on it. Binding the
 * FormView lists the attachments for linkFile with File.ashx, calls Lib.MyView for the user, and
 * refreshes the main and inbox tabs in the parent frame. Buttons reject the mail with a formatted
 * comment and Lib.MyRevert, archive it through Lib.SaveAs, hide it for the user through SetRule on
 * RuleList, or forward it by copying it with Lib.CopyTo and opening the copy in Post.aspx.
 * SaveFile copies one attachment slot into RenlaTia_File. getData and setData serve the mail as
 * JSON and call MyView.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;

namespace RenlaTia.App.OA.Mail
{
    public partial class View : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }

        protected void SubmitButton_Click(object sender, EventArgs e)
        {
            // 追加驳回意见
            StringBuilder bufComment = new StringBuilder();
            bufComment.Append("<table width='100%' border='0' style='font-size:12px'>");
            // string.Format fills {0}, {1} and {2} with the date, the user's display name and the
            // comment. Any literal brace added to this markup must be doubled, or Format throws.
            bufComment.Append("<tr><td><font color='blue'>{0} {1}：</font>&nbsp;{2}</td></tr><tr><td class='line2-1'></td></tr></table>");
            TextBox tbx_Comment = FormView1.FindControl("tbx_Comment") as TextBox;
            // The comment is HTML-encoded because it is inserted into the HTML template unchanged.
            string comment = Server.HtmlEncode(tbx_Comment.Text);
            // Session userData must hold a name entry, or the lookup throws.
            Dictionary<string, string> user = (Dictionary<string, string>)Session["userData"];
            string user_Name = user["name"].ToString();
            // 应用提醒参数为驳回链接
            SqlDataSource1.UpdateParameters["Alarm"].DefaultValue = Web.Lib.GetField("system_Applications", "Args", "Code = 'OaMailReceive'");
            SqlDataSource1.UpdateParameters["Comment"].DefaultValue = string.Format(bufComment.ToString(), DateTime.Today.ToShortDateString(), user_Name, comment);
            // Update runs before MyRevert, so the comment and alarm are written first.
            SqlDataSource1.Update();
            // 标记为驳回状态，在OA/Mail/Post.aspx
            Lib.MyRevert("RenlaTia_Mail", int.Parse(FormView1.DataKey.Value.ToString()), User.Identity.Name);
        }

        protected void SaveMail_Click(object sender, ImageClickEventArgs e)
        {
            int id = int.Parse(FormView1.DataKey.Value.ToString());
            Lib.SaveAs("RenlaTia_Mail", "RenlaTia_MailSave", id, User.Identity.Name);
            // Response.End means only this script is sent: it shows an alert and refreshes the
            // archive tab in the parent frame.
            Response.Write("<script>alert('当前邮件归档成功！');parent.tabpanel.refresh(\"tab_OaMailSave\");</script>");
            Response.End();
        }

        protected void DeleteMail_Click(object sender, ImageClickEventArgs e)
        {
            int id = int.Parse(FormView1.DataKey.Value.ToString());
            // RuleList is the column that Receive's query checks for the user's name.
            Lib.SetRule("RenlaTia_Mail", "RuleList", id, User.Identity.Name);
            // 写入系统日志
            Web.Lib.MyLog("应用日志", 1, "删除邮件“" + FormView1.DataKey.Values["Subject"].ToString() + "”成功", "", Request.UserHostAddress, User.Identity.Name);
            // The script refreshes the inbox tab and closes the active tab, and then Response.End
            // stops the page.
            Response.Write("<script>alert('当前邮件删除成功！');parent.tabpanel.refresh(\"tab_OaMailReceive\");parent.tabpanel.kill(parent.tabpanel.getActiveTab().id);</script>");
            Response.End();
        }

        protected void SqlDataSource1_Init(object sender, EventArgs e)
        {
            // This is the same visibility condition as in Read: the user is a recipient by MyRule
            // or the sender, and the name has its apostrophes doubled.
            SqlDataSource1.SelectCommand += " AND (" + Web.Lib.MyRule("Recipients", User.Identity.Name, 0) + " OR Addresser = '" + User.Identity.Name.Replace("'", "''") + "')";
        }

        protected void TransmitMail_Click(object sender, ImageClickEventArgs e)
        {
            int oldid = int.Parse(FormView1.DataKey.Value.ToString());
            // CopyTo's return value goes into the Post.aspx URL as the id to edit. The subject is
            // JavaScript-escaped because it sits inside a quoted script string.
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "parent.addTab('TransmitMail" + oldid.ToString() + "','转发邮件：" + HttpUtility.JavaScriptStringEncode(FormView1.DataKey.Values["Subject"].ToString()) + "','OA/Mail/Post.aspx?mode=edit&id=" + Lib.CopyTo("RenlaTia_Mail", "RenlaTia_Mail", oldid, User.Identity.Name) + "','');", true);
        }

        protected void FormView1_DataBound(object sender, EventArgs e)
        {
            if (FormView1.DataItem != null)
            {
                StringBuilder buf = new StringBuilder();
                DataRowView drv = (DataRowView)FormView1.DataItem;
                for (int i = 0; i <= 9; i++)
                {
                    if (!string.IsNullOrEmpty(drv["File" + i + "Name"].ToString()))
                    {
                        buf.Append((buf.Length == 0 ? "" : ",") + "{\"id\":\"" + HttpUtility.JavaScriptStringEncode(drv["id"].ToString()) + "\",\"fid\":" + i + ",\"fileName\":\"" + HttpUtility.JavaScriptStringEncode(drv["File" + i + "Name"].ToString()) + "\",\"fileSize\":\"" + Web.Lib.MaxUnit(Convert.ToInt64(drv["File" + i + "Size"])) + "\"}");
                    }
                }
                if (buf.Length > 0)
                {
                    // Downloads here go through File.ashx, unlike Read, which uses ReadFile.ashx.
                    ClientScript.RegisterStartupScript(this.GetType(), "", "Files.innerHTML = '附件：';linkFile('Files','/App/OA/Mail/File.ashx',[" + buf + "]);", true);
                }
                // 标记为已读
                Lib.MyView("RenlaTia_Mail", int.Parse(drv["Id"].ToString()), User.Identity.Name);
                // After the read mark, the parent's main and inbox tabs are reloaded so they
                // reflect it.
                ClientScript.RegisterClientScriptBlock(this.GetType(), "", "parent.tabpanel.refresh(\"tab_Main\");parent.tabpanel.refresh(\"tab_OaMailReceive\");", true);
            }
        }

        /// <summary>
        /// Copies attachment slot fid of the bound mail into a new RenlaTia_File row owned by the
        /// current user, using the kind chosen in ddl_FileKind. An empty kind returns false and
        /// writes nothing. fid is concatenated into column names, so it must be a digit from 0 to
        /// 9. The method returns true when the insert affects at least one row.
        /// </summary>
        protected bool SaveFile(string fid)
        {
            bool flag = false;
            Dictionary<string, string> user = (Dictionary<string, string>)Session["userData"];
            string user_Name = user["name"].ToString();
            string kind = ((DropDownList)FormView1.FindControl("ddl_FileKind")).SelectedValue;
            if (kind == "")
                return flag;
            kind = kind.Replace("'", "''");
            // INSERT ... SELECT copies the blob inside the database instead of loading it into
            // memory. Subject is taken from the mail row.
            string sqlcmd = "INSERT INTO RenlaTia_File (Addresser,AddresserText,RuleManage,RuleModify,Subject,Kind,File0,File0Name,File0Type,File0Size) SELECT '" + User.Identity.Name.Replace("'", "''") + "','" + user_Name.Replace("'", "''") + "','" + User.Identity.Name.Replace("'", "''") + "','" + user_Name.Replace("'", "''") + "',Subject,'" + kind + "',File" + fid + ",File" + fid + "Name,File" + fid + "Type,File" + fid + "Size FROM RenlaTia_Mail WHERE Id = " + FormView1.DataKey["Id"].ToString();
            SqlConnection conn = new SqlConnection(Lib.ConnRenlaTia);
            SqlCommand cmd = new SqlCommand(sqlcmd, conn);
            try
            {
                if (conn.State != System.Data.ConnectionState.Open)
                {
                    conn.Open();
                }
                if (cmd.ExecuteNonQuery() > 0)
                {
                    flag = true;
                }
            }
            catch (Exception)
            {
                // Errors propagate to the caller, and finally closes the connection either way.
                throw;
            }
            finally
            {
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
            return flag;
        }

        [System.Web.Services.WebMethod]
        public static string getData(string id)
        {
            // This has the same shape as Read.getRead, but reads RenlaTia_Mail and builds
            // file.ashx links.
            string table = "RenlaTia_Mail";
            string fields = "Id, Subject, Body, AddresserText, SendTime, File0Name, File0Size,File1Name,File1Size,File2Name,File2Size,File3Name,File3Size,File4Name,File4Size,File5Name,File5Size,File6Name,File6Size,File7Name,File7Size,File8Name,File8Size,File9Name,File9Size";
            string where = "Censor = 1 AND Id = '" + (id ?? "").Replace("'", "''") + "' AND (" + Web.Lib.MyRule("Recipients", HttpContext.Current.User.Identity.Name, 0) + " OR Addresser = '" + HttpContext.Current.User.Identity.Name.Replace("'", "''") + "')";
            DataRow row = Lib.GetFields(table, fields, where);
            // An unknown or invisible mail returns an empty data value with the error text.
            if (row == null) return "{\"data\":\"\",\"error\":\"该信息不存在可能被删除！\"}";
            string file = "";
            for (int i = 0; i <= 9; i++)
            {
                if (!string.IsNullOrEmpty(row["File" + i + "Name"].ToString()))
                {
                    file += (file == "" ? "" : ",") + "{\"fileUrl\": \"/app/oa/mail/file.ashx?id=" + row["id"] + "&fid=" + i + "\", \"fileName\": \"" + HttpUtility.JavaScriptStringEncode(row["File" + i + "Name"].ToString()) + "\", \"fileSize\": \"" + Web.Lib.MaxUnit(Convert.ToInt32(row["File" + i + "Size"])) + "\"}";
                }
            }
            // Body is HTML-decoded, and FmtJson then escapes it for the JSON string.
            string body = HttpContext.Current.Server.HtmlDecode(row["Body"].ToString());
            string foot = "发件人：" + row["AddresserText"].ToString() + "　日期：" + row["SendTime"].ToString();
            string data = "{\"title\":\"" + Web.Lib.FmtJson(row["Subject"].ToString()) + "\",\"body\":\"" + Web.Lib.FmtJson(body) + "\",\"file\":[" + file + "],\"foot\":\"" + Web.Lib.FmtJson(foot) + "\"}";
            return "{\"data\":" + data + ",\"error\":\"\"}";
        }

        [System.Web.Services.WebMethod]
        public static string setData(string id)
        {
            // int.Parse throws on a null or non-numeric id, so the call fails before MyView runs.
            Lib.MyView("RenlaTia_Mail", int.Parse(id), HttpContext.Current.User.Identity.Name);
            return "{\"data\":\"true\",\"error\":\"\"}";
        }
    }
}
