/*
 * Stores every file posted in the request as a new archive row of the posted kind, owned by the
 * session user, and answers with a JSON array describing the rows created. One connection and one
 * command serve all files. The fixed parameters are added once, and only the bytes, name, type and
 * inlined size change per iteration, while SCOPE_IDENTITY returns each new id. A request with no
 * files gets no response body.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Collections.Generic;

namespace RenlaTia.App.OA.Archive
{
    /// <summary>
    /// Read-only session access is enough here because the handler only reads userData.
    /// </summary>
    public class Upload : IHttpHandler,IReadOnlySessionState ,IRequiresSessionState 
    {

        public void ProcessRequest(HttpContext context)
        {
            HttpFileCollection files = System.Web.HttpContext.Current.Request.Files;
            if (files.Count > 0)
            {
                SqlConnection conn = new SqlConnection(Lib.ConnRenlaTia);
                SqlCommand cmd = new SqlCommand();
                cmd.Parameters.Add("@File", SqlDbType.Image);
                cmd.Connection = conn;
                // The ten-minute timeout applies to each insert in the loop.
                cmd.CommandTimeout = 600;
                try
                {
                    if (conn.State != System.Data.ConnectionState.Open) conn.Open();

                    Dictionary<string, string> userData = (System.Collections.Generic.Dictionary<string, string>)context.Session["userData"];

                    string strKind = context.Request.Form["kind"];
                    string strItems = "";
                    cmd.Parameters.AddWithValue("@Kind", strKind ?? "");
                    cmd.Parameters.AddWithValue("@User", userData["user"].ToString());
                    cmd.Parameters.AddWithValue("@Name", userData["name"].ToString());
                    cmd.Parameters.Add("@FileName", SqlDbType.NVarChar);
                    cmd.Parameters.Add("@FileType", SqlDbType.NVarChar);
                    for (int i = 0; i < files.Count; i++)
                    {
                        HttpPostedFile file = context.Request.Files[i];
                        byte[] b = new byte[file.ContentLength];
                        // GetFileName drops any directory part a client sends, so C:\docs\a.doc
                        // becomes a.doc.
                        string FileName = System.IO.Path.GetFileName(file.FileName);
                        file.InputStream.Read(b, 0, file.ContentLength);
                        // ContentLength is an integer, so it is inlined. The trailing SELECT
                        // returns the identity of this insert to ExecuteScalar.
                        cmd.CommandText = "INSERT INTO RenlaTia_Archive (Kind,Addresser,AddresserText,File0,File0Name,File0Type,File0Size,Censor) VALUES(@Kind,@User,@Name,@File,@FileName,@FileType," + file.ContentLength + ",0); SELECT SCOPE_IDENTITY()";
                        cmd.Parameters["@File"].Value = b;
                        cmd.Parameters["@FileName"].Value = FileName ?? "";
                        cmd.Parameters["@FileType"].Value = file.ContentType ?? "";
                        string newId = cmd.ExecuteScalar().ToString();

                        // Only the first item has no leading comma. Two files give
                        // [{id:41,fid:0,...},{id:42,fid:1,...}], where fid is the file's position
                        // in the request.
                        if (strItems == "")
                        {
                            strItems = "{\"id\":\"" + newId + "\",\"fid\":" + i + ",\"fileName\":\"" + Web.Lib.FmtJson(FileName) + "\",\"fileSize\":\"" + Web.Lib.MaxUnit(file.ContentLength) + "\"}";
                        }
                        else
                        {
                            strItems = strItems + ",{\"id\":\"" + newId + "\",\"fid\":" + i + ",\"fileName\":\"" + Web.Lib.FmtJson(FileName) + "\",\"fileSize\":\"" + Web.Lib.MaxUnit(file.ContentLength) + "\"}";
                        }
                    }
                    context.Response.Write('[' + strItems + ']');
                }
                catch (System.Exception)
                {
                    // The exception is rethrown unchanged, and the finally block still closes and
                    // disposes the connection.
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
                return false;
            }
        }
    }
}
