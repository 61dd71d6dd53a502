/*
 * Streams one stored attachment of a RenlaTia_Report row to the browser. The query string gives
 * id, fid and an optional down; fid picks the numbered columns FileN, FileNName and FileNType. The
 * row is returned only when the current user is its Addresser or matches the Lib.MyRule condition
 * on Recipients. Images and Office documents open inline unless down is present; anything else,
 * and everything when down is given, is sent as an octet-stream attachment. Errors are logged and
 * cleared, so a failed or unmatched request ends with an empty response.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using Web;

namespace RenlaTia.App.OA.Report
{
    public class File : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            object Id = context.Request.QueryString["id"];
            object Fid = context.Request.QueryString["fid"];
            object Down = context.Request.QueryString["down"];
            // fid must be digits only because it is joined into the column names; fid=2 reads
            // File2, File2Name and File2Type.
            if (Id != null && Fid != null && System.Text.RegularExpressions.Regex.IsMatch(Fid.ToString(), "^[0-9]+$"))
            {
                string sql = "SELECT File" + Fid.ToString() + ",File" + Fid.ToString() + "Name,File" + Fid.ToString() + "Type "
                    + "FROM RenlaTia_Report WHERE (id = @Id) AND (Addresser = @Addresser OR " + Lib.MyRule("Recipients", context.User.Identity.Name, 0) + ")";
                SqlConnection sqlConnection = new SqlConnection(Lib.ConnRenlaTia);
                SqlCommand myCommand = new SqlCommand(sql, sqlConnection);
                myCommand.Parameters.AddWithValue("@Id", Id.ToString());
                // A request with no user name compares Addresser against an empty string.
                myCommand.Parameters.AddWithValue("@Addresser", context.User.Identity.Name ?? "");

                try
                {
                    if (sqlConnection.State != System.Data.ConnectionState.Open)
                    {
                        sqlConnection.Open();
                    }
                    SqlDataReader reader = myCommand.ExecuteReader();
                    if (reader.Read())
                    {
                        string FileName = reader["File" + Fid.ToString() + "Name"].ToString();
                        string FileType = reader["File" + Fid.ToString() + "Type"].ToString();
                        string Disposition = "attachment";
                        // Any value of down, even an empty one, forces a download because only its
                        // absence is tested.
                        if (Down == null && (FileType.StartsWith("image/")
                               || FileType == "application/msword"
                               || FileType == "application/vnd.ms-excel"
                               || FileType == "application/vnd.ms-powerpoint"
                               || FileType == "application/vnd.openxmlformats-officedocument.wordprocessingml.document"
                               || FileType == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"
                               || FileType == "application/vnd.openxmlformats-officedocument.presentationml.presentation"))
                        {
                            context.Response.ContentType = FileType;
                            Disposition = "inline";
                        }
                        else
                        {
                            context.Response.ContentType = "APPLICATION/OCTET-STREAM";
                        }
                        // The file name goes through Lib.ToHexString before being quoted in the
                        // header.
                        context.Response.AddHeader("content-disposition", Disposition + ";filename=\"" + Lib.ToHexString(FileName) + "\"");
                        context.Response.BinaryWrite((Byte[])reader["File" + Fid.ToString()]);//二进制流 
                    }
                    reader.Close();
                    reader.Dispose();

                }
                catch (System.Exception Ex)
                {
                    // Single quotes in the message and source are doubled before logging.
                    Lib.MyLog("系统日志", 2, "App.OA.Report.File：" + Ex.Message.Replace("'", "''"), "", Ex.Source.Replace("'", "''"), "System");
                    context.Server.ClearError();
                }
                finally
                {
                    myCommand.Dispose();
                    sqlConnection.Close();
                    sqlConnection.Dispose();
                }
            }
        }

        public bool IsReusable
        {
            get
            {
                // False makes ASP.NET create a new handler instance for each request.
                return false;
            }
        }
    }
}
