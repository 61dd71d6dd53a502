/*
 * Stores posted files as attachments of a draft mail in RenlaTia_Mail and answers with a {data,
 * error} JSON string. Without an id, the first accepted file inserts a new row holding it in slot
 * 0, and the returned identity becomes the id for the rest of the request. With an id, each file
 * takes the first empty slot of ten in the caller's Censor = 0 row. One connection and one command
 * with an @File image parameter are reused for every file. The session's userData supplies the
 * size limit and the sender fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.IO;
using System.Text;
using System.Data.SqlClient;
using System.Data;

namespace RenlaTia.App.OA.Mail
{
    /// <summary>
    /// IReadOnlySessionState gives the handler read access to Session, which it needs for userData.
    /// </summary>
    public class Upload : IHttpHandler, IReadOnlySessionState
    {

        public void ProcessRequest(HttpContext context)
        {
            // When no files are posted, nothing is written to the response.
            HttpFileCollection files = HttpContext.Current.Request.Files;
            if (files.Count > 0)
            {
                SqlConnection conn = new SqlConnection(Lib.ConnRenlaTia);
                SqlCommand cmd = new SqlCommand();
                cmd.Parameters.Add("@File", SqlDbType.Image);
                cmd.Connection = conn;
                // Each command may run for up to 600 seconds.
                cmd.CommandTimeout = 600;                     // 600秒
                try
                {
                    if (conn.State != System.Data.ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    string error = "";
                    // 读取配置
                    Dictionary<string, string> user = (Dictionary<string, string>)context.Session["userData"];
                    string id = context.Request.Form["id"];
                    // int.Parse rejects a non-numeric id before it is concatenated into the UPDATE
                    // below. The literal text null counts as no id.
                    if (!string.IsNullOrEmpty(id) && id != "null") id = int.Parse(id).ToString();
                    DataRow dat = null;
                    StringBuilder result = new StringBuilder();
                    bool full = false;
                    // 使用 Request.Files.Count 来确定有多少文件每次上传
                    for (int i = 0; i < files.Count; i++)
                    {
                        //定义变量，用HttpPostedFile类接收上传文件，并获取上传文件的属性
                        HttpPostedFile postedFile = context.Request.Files[i];
                        //文件超出最大限制
                        if (user["size"] != "" && postedFile.ContentLength > Convert.ToInt32(user["size"]) * 1048576)
                        {
                            // With a size of 5, the limit is 5 × 1048576 = 5242880 bytes. A larger
                            // file is skipped and its name is appended after an escaped \n. An
                            // empty size means no limit.
                            error += "\\n" + Web.Lib.FmtJson(postedFile.FileName);
                            continue;
                        }
                        // 定义二进制数组，并将文件请求流读入到二进制数组中
                        Byte[] FileByteArray = new Byte[postedFile.ContentLength];
                        postedFile.InputStream.Read(FileByteArray, 0, postedFile.ContentLength);
                        string fileName = Path.GetFileName(postedFile.FileName);
                        string sqlFileName = fileName.Replace("'", "''");
                        string sqlContentType = postedFile.ContentType.Replace("'", "''");
                        cmd.Parameters["@File"].Value = FileByteArray;
                        if (string.IsNullOrEmpty(id) || id == "null")
                        {
                            cmd.CommandText = "INSERT INTO RenlaTia_Mail (Addresser,AddresserText,File0,File0Name,File0Type,File0Size) VALUES('" + user["user"].ToString().Replace("'", "''") + "','" + user["name"].ToString().Replace("'", "''") + "',@File,'" + sqlFileName + "','" + sqlContentType + "'," + postedFile.ContentLength + "); SELECT SCOPE_IDENTITY()";
                            // SCOPE_IDENTITY returns the new row's id, so later files in this
                            // request take the update branch.
                            id = cmd.ExecuteScalar().ToString();
                            result.Append((result.Length == 0 ? "" : ",") + "{\"id\":\"" + id + "\",\"fid\":\"0\",\"fileName\":\"" + Web.Lib.FmtJson(fileName) + "\",\"fileSize\":\"" + Web.Lib.MaxUnit(postedFile.ContentLength) + "\"}");
                        }
                        else
                        {
                            if (dat == null)
                            {
                                // The row is loaded once per request, and only if its Addresser is
                                // the current user and Censor = 0. Otherwise the whole upload
                                // stops with an error response.
                                dat = Web.Lib.GetTable("SELECT File0Name,File1Name,File2Name,File3Name,File4Name,File5Name,File6Name,File7Name,File8Name,File9Name FROM RenlaTia_Mail WHERE id = @p0 AND Addresser = @p1 AND Censor = 0", Convert.ToInt32(id), context.User.Identity.Name).Select().FirstOrDefault();
                                if (dat == null)
                                {
                                    context.Response.Write("{\"data\":[], \"error\":\"附件上传失败：该邮件不存在可能被删除！\"}");
                                    return;
                                }
                            }
                            int x = 0;
                            // This takes the first empty slot: with slots 0 and 1 named, x stops
                            // at 2.
                            for (; x <= 9; x++)
                            {
                                if (string.IsNullOrEmpty(dat["File" + x + "Name"].ToString()))
                                {
                                    cmd.CommandText = "UPDATE RenlaTia_Mail SET File" + x + " = @File,File" + x + "Name = '" + sqlFileName + "',File" + x + "Type = '" + sqlContentType + "',File" + x + "Size = '" + postedFile.ContentLength + "' WHERE id = " + id;
                                    cmd.ExecuteScalar();
                                    // Updating the cached row makes the next file in the same
                                    // request take the following slot.
                                    dat["File" + x + "Name"] = postedFile.FileName;        // 保存原始文件名
                                    result.Append((result.Length == 0 ? "" : ",") + "{\"id\":\"" + id + "\",\"fid\":" + x + ",\"fileName\":\"" + Web.Lib.FmtJson(fileName) + "\",\"fileSize\":\"" + Web.Lib.MaxUnit(postedFile.ContentLength) + "\"}");
                                    break;
                                }
                            }
                            // x reaches 10 only when every slot is taken, and then the remaining
                            // files are not processed.
                            if (x == 10)
                            {
                                full = true;
                                break;
                            }
                        }
                    }
                    // The size message wins over the slot message. An empty result with no size
                    // errors is reported as the ten-attachment limit.
                    if (error != "")
                    {
                        error = "下列附件大小超出" + user["size"] + "M限制，上传失败！\\n" + error;
                    }
                    else if (result.Length == 0 || full)
                    {
                        error = "附件上传失败：最多只能上传10个附件！";
                    }
                    context.Response.Write("{\"data\":[" + result + "], \"error\":\"" + error + "\"}");
                }
                catch (Exception)
                {
                    // throw rethrows with the original stack, and finally still disposes the
                    // command and closes the connection.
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

        public bool IsReusable
        {
            get
            {
                // Returning false makes ASP.NET create a fresh handler for each request.
                return false;
            }
        }
    }
}
