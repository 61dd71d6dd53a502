/*
 * Streams one stored file from the file library to the client, fetching it only when the current
 * user sent it, manages its kind, or passes the kind's read rule. The id query value picks the
 * row, and the down value together with the stored type chooses the content type. The response is
 * always sent as an attachment. A successful write is followed by Lib.MyView, while errors are
 * logged and swallowed, leaving an empty response.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web;

namespace RenlaTia.App.OA.Files
{
    public class File : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            object objId = context.Request.QueryString["id"];
            object objDown = context.Request.QueryString["down"];
            if (objId != null)
            {
                string SQLString = "SELECT RenlaTia_File.File0,RenlaTia_File.File0Name,RenlaTia_File.File0Type,RenlaTia_File.File0Size";
                SQLString += " FROM RenlaTia_File INNER JOIN RenlaTia_FileKind ON RenlaTia_File.Kind = RenlaTia_FileKind.Code";
                // The rule test sits in the WHERE clause, so an unauthorised or unknown id yields
                // no row and an empty response.
                SQLString += " WHERE (RenlaTia_File.id = @Id) AND (RenlaTia_File.Addresser = @User OR RenlaTia_FileKind.RuleManage = @User OR " + Web.Lib.MyRule("RenlaTia_FileKind.RuleRead", context.User.Identity.Name, 0) + ")";

                SqlConnection conn = new SqlConnection(Lib.ConnRenlaTia);
                SqlCommand cmd = new SqlCommand(SQLString, conn);
                cmd.Parameters.AddWithValue("@Id", objId.ToString());
                cmd.Parameters.AddWithValue("@User", context.User.Identity.Name);

                try
                {
                    if (conn.State != System.Data.ConnectionState.Open) conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        string FileName = dr["File0Name"].ToString();
                        string FileType = dr["File0Type"].ToString();
                        // Without down, images and Office types keep their stored content type;
                        // everything else is sent as octet-stream. Unlike the archive handler, the
                        // disposition below stays attachment in both cases.
                        if (objDown == null && (FileType.StartsWith("image/") || FileType == "application/msword" || FileType == "application/vnd.ms-excel" || FileType == "application/vnd.ms-powerpoint" || FileType == "application/vnd.openxmlformats-officedocument.wordprocessingml.document" || FileType == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" || FileType == "application/vnd.openxmlformats-officedocument.presentationml.presentation"))
                        {
                            context.Response.ContentType = FileType;
                        }
                        else
                        {
                            context.Response.ContentType = "APPLICATION/OCTET-STREAM";
                        }
                        context.Response.AddHeader("content-disposition", "attachment;filename=\"" + Web.Lib.ToHexString(FileName) + "\"");
                        context.Response.BinaryWrite((byte[])dr["File0"]);
                        // This runs only after the bytes are written, so only delivered files are
                        // recorded.
                        Lib.MyView("RenlaTia_File", int.Parse(objId.ToString()), context.User.Identity.Name);
                    }
                    dr.Close();
                    dr.Dispose();
                }
                catch (System.Exception err)
                {
                    Web.Lib.MyLog("系统日志", 2, "App.OA.Files.File：" + err.Message.Replace("'", "''"), "", err.Source.Replace("'", "''"), "System");
                    // The exception is logged with its quotes doubled and then cleared so that it
                    // goes no further.
                    context.Server.ClearError();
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
        /// False means ASP.NET creates a fresh handler for each request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
