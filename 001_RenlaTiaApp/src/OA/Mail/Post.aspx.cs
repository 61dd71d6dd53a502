/*
 * Composes a mail and saves it to RenlaTia_Mail as a draft or as sent. On first load, mode=edit
 * with an id reloads one of the user's own unsent rows into the form, while a subject in the query
 * string pre-fills a reply. hdf_Id carries the row id across postbacks. Both buttons call
 * SaveMail, which inserts a row when hdf_Id is empty and otherwise updates that row, keeping a new
 * identity in hdf_Id.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace RenlaTia.App.OA.Mail
{
    public partial class Post : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected HiddenField hdf_Id;
        protected HiddenField hdf_Recipients;
        protected TextBox tbx_RecipientsText;
        protected TextBox tbx_Subject;
        protected TextBox tbx_Body;
        protected Literal ltl_Files;
        protected Button btn_Send;
        protected Button btn_Draft;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                int id;
                if (Request.QueryString["mode"] == "edit" && int.TryParse(Request.QueryString["id"], out id))
                {
                    // 转发或草稿：读取本人的未发送邮件
                    DataTable dt = Web.Lib.GetTable("SELECT * FROM RenlaTia_Mail WHERE Id = @p0 AND Addresser = @p1 AND Censor = 0", id, User.Identity.Name);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow row = dt.Rows[0];
                        hdf_Id.Value = id.ToString();
                        hdf_Recipients.Value = row["Recipients"].ToString();
                        tbx_RecipientsText.Text = row["RecipientsText"].ToString();
                        tbx_Subject.Text = row["Subject"].ToString();
                        // Body is stored HTML-encoded by SaveMail, so it is decoded before
                        // editing; without this, the next save would encode it a second time.
                        tbx_Body.Text = Server.HtmlDecode(row["Body"].ToString());
                        // Ten attachment slots, File0 to File9; only named ones are listed, e.g. "
                        // a.doc(1.5KB)" for a 1536-byte file.
                        for (int i = 0; i <= 9; i++)
                        {
                            if (row["File" + i + "Name"].ToString() != "")
                                ltl_Files.Text += " " + Server.HtmlEncode(row["File" + i + "Name"].ToString()) + "(" + Web.Lib.MaxUnit(Convert.ToInt64(row["File" + i + "Size"])) + ")";
                        }
                    }
                }
                else if (Request.QueryString["subject"] != null)
                {
                    // 回复
                    hdf_Recipients.Value = Request.QueryString["recipients"];
                    tbx_RecipientsText.Text = Request.QueryString["recipientstext"];
                    tbx_Subject.Text = "回复：" + Request.QueryString["subject"];
                }
            }
        }

        protected void btn_Send_Click(object sender, EventArgs e)
        {
            if (SaveMail(true)) ClientScript.RegisterStartupScript(this.GetType(), "", "alert('成功：邮件已发送！');", true);
            // After a send, clearing hdf_Id makes the next send from this page insert a fresh row;
            // the row just sent now has Censor = 1, so an update could no longer match it.
            hdf_Id.Value = "";
            ltl_Files.Text = "";
        }

        protected void btn_Draft_Click(object sender, EventArgs e)
        {
            if (SaveMail(false)) ClientScript.RegisterStartupScript(this.GetType(), "", "alert('成功：邮件已存为草稿！');", true);
        }

        // 保存邮件：Censor = 1 发送，0 草稿；返回是否写入
        protected bool SaveMail(bool censor)
        {
            // Session userData must hold a "name" entry, which becomes AddresserText.
            Dictionary<string, string> user = (Dictionary<string, string>)Session["userData"];
            string body = Server.HtmlEncode(tbx_Body.Text);
            // The update matches only the user's own rows still at Censor = 0, so a mail already
            // sent is never rewritten and the method then returns false.
            string sqlcmd = "UPDATE RenlaTia_Mail SET Censor = @Censor, Subject = @Subject, Body = @Body, BodySize = @BodySize, Recipients = @Recipients, RecipientsText = @RecipientsText, AddresserText = @AddresserText, SendTime = getdate() WHERE Id = @Id AND Addresser = @Addresser AND Censor = 0";
            if (hdf_Id.Value == "")
            {
                sqlcmd = "INSERT INTO RenlaTia_Mail (Censor, Subject, Body, BodySize, Recipients, RecipientsText, Addresser, AddresserText, SendTime) VALUES (@Censor, @Subject, @Body, @BodySize, @Recipients, @RecipientsText, @Addresser, @AddresserText, getdate()); SELECT SCOPE_IDENTITY()";
            }
            SqlConnection conn = new SqlConnection(Lib.ConnRenlaTia);
            SqlCommand cmd = new SqlCommand(sqlcmd, conn);
            cmd.Parameters.AddWithValue("@Censor", censor);
            cmd.Parameters.AddWithValue("@Subject", tbx_Subject.Text);
            cmd.Parameters.AddWithValue("@Body", body);
            // BodySize counts UTF-8 bytes of the encoded body, so a typed "<" adds four bytes as
            // "&lt;".
            cmd.Parameters.AddWithValue("@BodySize", System.Text.Encoding.UTF8.GetByteCount(body));
            cmd.Parameters.AddWithValue("@Recipients", hdf_Recipients.Value);
            cmd.Parameters.AddWithValue("@RecipientsText", tbx_RecipientsText.Text);
            cmd.Parameters.AddWithValue("@Addresser", User.Identity.Name);
            cmd.Parameters.AddWithValue("@AddresserText", user["name"]);
            cmd.Parameters.AddWithValue("@Id", hdf_Id.Value == "" ? 0 : int.Parse(hdf_Id.Value));
            try
            {
                conn.Open();
                // An update reports success by affected rows; an insert reads SCOPE_IDENTITY()
                // into hdf_Id, so a later draft save updates the same row.
                if (hdf_Id.Value != "") return cmd.ExecuteNonQuery() > 0;
                hdf_Id.Value = cmd.ExecuteScalar().ToString();
                return true;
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
