/*
 * Streams one archive's stored file to the client. The same query that fetches the bytes also
 * checks that the current user sent the archive, manages its kind, or passes the kind's read rule.
 * The id query value selects the row. When the down value is absent and the stored type is an
 * image or an Office document, the file is served inline with its own content type; otherwise it
 * is sent as an octet-stream attachment. After a successful write the view is passed to
 * Lib.MyView, and any failure is logged and swallowed, leaving an empty response.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web;

namespace RenlaTia.App.OA.Archive
{
    public class File : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            // A request without an id does nothing and returns an empty response.
            object objId = context.Request.QueryString["id"];
            object objDown = context.Request.QueryString["down"];
            if (objId != null)
            {
                string SQLString = "SELECT RenlaTia_Archive.File0,RenlaTia_Archive.File0Name,RenlaTia_Archive.File0Type,RenlaTia_Archive.File0Size";
                SQLString += " FROM RenlaTia_Archive INNER JOIN RenlaTia_ArchiveKind ON RenlaTia_Archive.Kind = RenlaTia_ArchiveKind.Code";
                // The permission test is part of the WHERE clause, so a row the user may not see
                // does not come back and nothing is written.
                SQLString += " WHERE (RenlaTia_Archive.id = @Id) AND (RenlaTia_Archive.Addresser = @User OR RenlaTia_ArchiveKind.RuleManage = @User OR " + Web.Lib.MyRule("RenlaTia_ArchiveKind.RuleRead", context.User.Identity.Name, 0) + ")";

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
                        string Disposition = "attachment";
                        // Any down value, even an empty one, forces a download. For example, ?id=5
                        // for an image/png file is shown inline, while ?id=5&down=1 is downloaded.
                        if (objDown == null && (FileType.StartsWith("image/") || FileType == "application/msword" || FileType == "application/vnd.ms-excel" || FileType == "application/vnd.ms-powerpoint" || FileType == "application/vnd.openxmlformats-officedocument.wordprocessingml.document" || FileType == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" || FileType == "application/vnd.openxmlformats-officedocument.presentationml.presentation"))
                        {
                            context.Response.ContentType = FileType;
                            Disposition = "inline";
                        }
                        else
                        {
                            context.Response.ContentType = "APPLICATION/OCTET-STREAM";
                        }
                        context.Response.AddHeader("content-disposition", Disposition + ";filename=\"" + Web.Lib.ToHexString(FileName) + "\"");
                        context.Response.BinaryWrite((byte[])dr["File0"]);
                        // This runs only after the bytes are written, so a failed fetch or write
                        // records no view.
                        Lib.MyView("RenlaTia_Archive", int.Parse(objId.ToString()), context.User.Identity.Name);
                    }
                    dr.Close();
                    dr.Dispose();
                }
                catch (System.Exception err)
                {
                    Web.Lib.MyLog("系统日志", 2, "App.OA.Archive.File：" + err.Message.Replace("'", "''"), "", err.Source.Replace("'", "''"), "System");
                    // After the exception is logged with its quotes doubled, clearing it stops it
                    // from reaching the ASP.NET error pipeline.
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
        /// False makes ASP.NET create a new handler instance for each request.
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
