/*
 * HTTP handler that stores posted files in the ten attachment slots of an affair row and replies
 * with JSON listing what it stored. With no id (empty or the text "null"), the first file inserts
 * a new row into slot 0, and later files in the same request go to that row's next empty slots.
 * One open connection and one command serve all files; only parameter values and command text
 * change between them. The Session userData dictionary supplies the owner and a per-user size
 * limit in megabytes, and read-only session access is enough.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;
using System.Data.SqlClient;
using System.Data;
using System.IO;
using System.Text;

#endregion


namespace RenlaTia.App.OA.Affair
{
    /// <summary>
    /// Upload 的摘要说明
    /// 后台上传文件
    /// </summary>
    public class Upload : IHttpHandler, IReadOnlySessionState
    {
        public void ProcessRequest(HttpContext context)
        {
            // If no files are posted, the handler writes no response body.
            HttpFileCollection hfc = HttpContext.Current.Request.Files;
            if (hfc.Count > 0)
            {
                SqlConnection conn = new SqlConnection(Lib.ConnRenlaTia);
                SqlCommand cmd = new SqlCommand();
                // Parameters are created once and their values overwritten for each file.
                // Addresser and AddresserText are added once below.
                cmd.Parameters.Add("@File", SqlDbType.Image);
                cmd.Parameters.Add("@FileName", SqlDbType.NVarChar);
                cmd.Parameters.Add("@FileType", SqlDbType.NVarChar);
                cmd.Connection = conn;
                cmd.CommandTimeout = 600;
                try
                {
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    string error = "";
                    Dictionary<string, string> user = (Dictionary<string, string>)context.Session["userData"];
                    cmd.Parameters.AddWithValue("@Addresser", user["user"].ToString());
                    cmd.Parameters.AddWithValue("@AddresserText", user["name"].ToString());
                    string id = context.Request.Form["id"];
                    DataRow dr = null;  //更新所用
                    StringBuilder sFile = new StringBuilder();
                    for (int i = 0; i < hfc.Count; i++)
                    {
                        HttpPostedFile inputFile = context.Request.Files[i];
                        // An empty size means no limit. With size 5, files over 5*1024*1024 =
                        // 5242880 bytes are skipped and their names collected, each after a
                        // JSON-escaped line break.
                        if (user["size"] != "" && inputFile.ContentLength > Convert.ToInt32(user["size"]) * 1024 * 1024)
                        {
                            error += "\\n" + Web.Lib.FmtJson(inputFile.FileName);
                            continue;
                        }
                        byte[] fileData = new byte[inputFile.ContentLength];
                        // The buffer is sized from ContentLength and filled by a single Read call.
                        inputFile.InputStream.Read(fileData, 0, inputFile.ContentLength);
                        // GetFileName strips any client-side path from the stored name.
                        string fileName = Path.GetFileName(inputFile.FileName);
                        cmd.Parameters["@File"].Value = fileData;
                        cmd.Parameters["@FileName"].Value = fileName;
                        cmd.Parameters["@FileType"].Value = inputFile.ContentType ?? "";
                        // After the insert, id is no longer empty, so later files in the loop take
                        // the update branch.
                        if (id == "" || id == "null")
                        {
                            //首次添加附件时
                            cmd.CommandText = "INSERT INTO RenlaTia_Affair (Addresser,AddresserText,File0,File0Name,File0Type,File0Size) VALUES(@Addresser,@AddresserText,@File,@FileName,@FileType," + inputFile.ContentLength + "); SELECT SCOPE_IDENTITY()";
                            id = cmd.ExecuteScalar().ToString();
                            if (sFile.Length > 0) sFile.Append(",");
                            sFile.AppendFormat("{{\"fileUrl\": \"/app/oa/affair/file.ashx?id={0}&fid={1}\",\"fileName\":\"{2}\",\"fileSize\":\"{3}\"}}", id, "0", Web.Lib.FmtJson(fileName), Web.Lib.MaxUnit(inputFile.ContentLength));
                        }
                        else
                        {
                            //非首次添加附件时
                            if (dr == null)
                            {
                                // Slot names are loaded once per request. Convert.ToInt32 throws
                                // if the id is not numeric.
                                dr = Lib.GetFields("RenlaTia_Affair", "File0Name,File1Name,File2Name,File3Name,File4Name,File5Name,File6Name,File7Name,File8Name,File9Name", "id = " + Convert.ToInt32(id));
                            }
                            int j;
                            for (j = 0; j <= 9; j++)
                            {
                                if (String.IsNullOrEmpty(dr["File" + j + "Name"].ToString()))
                                {
                                    cmd.CommandText = "UPDATE RenlaTia_Affair SET File" + j + " = @File,File" + j + "Name = @FileName,File" + j + "Type = @FileType,File" + j + "Size = '" + inputFile.ContentLength + "' WHERE id = " + Convert.ToInt32(id);
                                    cmd.ExecuteScalar();
                                    // Marking the slot as taken in memory makes the next file
                                    // choose the following empty slot without querying again.
                                    dr["File" + j + "Name"] = inputFile.FileName;
                                    if (sFile.Length > 0) sFile.Append(",");
                                    sFile.AppendFormat("{{\"fileUrl\": \"/app/oa/affair/file.ashx?id={0}&fid={1}\",\"fileName\":\"{2}\",\"fileSize\":\"{3}\"}}", id, j.ToString(), Web.Lib.FmtJson(fileName), Web.Lib.MaxUnit(inputFile.ContentLength));
                                    break;
                                }
                            }
                            // j == 10 means no slot was free. The outer loop stops and the
                            // remaining files are dropped.
                            if (j == 10) { break; }
                        }
                    }
                    // Size errors take priority. Otherwise, if nothing was stored, the error
                    // reports the ten-file limit.
                    if (error != "")
                    {
                        error = "下列附件大小超出" + user["size"] + "M限制，上传失败！" + "\\n" + error;
                    }
                    else if (sFile.Length == 0)
                    {
                        error = "附件上传失败：最多只能上传10个附件！";
                    }
                    // The id goes back to the client so it can send it with later uploads and the
                    // form.
                    string result = "{\"id\":\"" + id + "\",\"file\":[" + sFile.ToString() + "]}";
                    context.Response.Write("{\"data\":" + result + ", \"error\":\"" + error + "\"}");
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
        }

        /// <summary>
        /// Returning false gives each request its own handler instance.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }
    }
}
