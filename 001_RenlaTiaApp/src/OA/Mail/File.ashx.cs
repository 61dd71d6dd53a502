/*
 * Download handler for a single attachment slot of a mail row, taken from the id and fid query
 * values. The row is returned only when the current user passes the Recipients rule or is its
 * Addresser. Images and Office types are sent with their stored content type unless "down" is
 * present, in which case octet-stream is used. Errors are logged and cleared rather than shown.
 */
using System;
using System.Web;
using System.Data;
using System.Web.Security;
using System.Web.SessionState;
using System.Data.SqlClient;

namespace RenlaTia.App.OA.Mail
{
    /// <summary>
    /// File 的摘要说明
    /// </summary>
    public class File : IHttpHandler
    {
        /// <summary>
        /// Virtual so a derived handler can serve another table that uses the same FileN, FileNName
        /// and FileNType column layout.
        /// </summary>
        protected virtual string TableName { get { return "RenlaTia_Mail"; } }

        public void ProcessRequest(HttpContext context)
        {
            //从URL的请求中获取要反回的前台名和后台名
            object id = context.Request.QueryString["id"];
            object fid = context.Request.QueryString["fid"];
            object down = context.Request.QueryString["down"];
            if (id != null && fid != null)
            {
                long fileId;
                int fileIndex;
                // If id or fid does not parse as a number, the handler returns an empty response
                // without querying.
                if (!long.TryParse(id.ToString(), out fileId) || !int.TryParse(fid.ToString(), out fileIndex))
                {
                    return;
                }
                id = fileId;
                fid = fileIndex;
                string tableName = TableName;
                // fid chooses which slot columns are read. A value outside 0 to 9 names a column
                // that does not exist, so the query fails and the catch block logs it.
                string strSql = "SELECT File" + fid + ",File" + fid + "Name,File" + fid + "Type FROM " + tableName + " WHERE id = " + id + " AND (" + Web.Lib.MyRule("Recipients", context.User.Identity.Name, 0) + " OR Addresser = '" + context.User.Identity.Name.Replace("'", "''") + "')";
                SqlConnection conn = new SqlConnection(Lib.ConnRenlaTia);
                SqlCommand cmd = new SqlCommand(strSql, conn);
                try
                {
                    if (conn.State != System.Data.ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    SqlDataReader dr = cmd.ExecuteReader();
                    // When no row matches, for example because of missing access or an unknown id,
                    // nothing is written and the response stays empty.
                    if (dr.Read())
                    {
                        string filename = dr["File" + fid + "Name"].ToString();
                        string contentType = dr["File" + fid + "Type"].ToString();
                        if (down == null && (contentType.StartsWith("image/") || contentType == "application/msword" || contentType == "application/vnd.ms-excel" || contentType == "application/vnd.ms-powerpoint" || contentType == "application/vnd.openxmlformats-officedocument.wordprocessingml.document" || contentType == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" || contentType == "application/vnd.openxmlformats-officedocument.presentationml.presentation"))
                        {
                            context.Response.ContentType = contentType;
                        }
                        else
                        {
                            context.Response.ContentType = "APPLICATION/OCTET-STREAM";
                        }
                        // The content-disposition header is always "attachment". The filename is
                        // passed through Web.Lib.ToHexString before it goes into the header.
                        context.Response.AddHeader("content-disposition", "attachment;filename=\"" + Web.Lib.ToHexString(filename) + "\"");
                        context.Response.BinaryWrite((byte[])dr["File" + fid]);
                    }
                    dr.Close();
                    dr.Dispose();
                }
                catch (Exception ex)
                {
                    // Quotes in the message and source are doubled before Web.Lib.MyLog is called.
                    // ClearError keeps the exception from reaching the client.
                    Web.Lib.MyLog("系统日志", 2, "App.OA.Mail.File：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
