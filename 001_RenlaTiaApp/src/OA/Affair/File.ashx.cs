/*
 * HTTP handler that sends one stored attachment of an affair row to the browser. The id query
 * value picks the row and fid picks one of the numbered File slots. The query returns the row only
 * if the caller is its addresser, matches the recipients rule, or appears as a clerk in the
 * Comment JSON. Images and Office formats keep their stored content type unless a down parameter
 * is present; everything else goes out as an octet stream. Failures are logged and the error is
 * cleared, so the client gets an empty response.
 */
#region Using

using System;
using System.Web;
using System.Web.SessionState;
using System.Data.SqlClient;
using System.Data;

#endregion


namespace RenlaTia.App.OA.Affair
{
    /// <summary>
    /// File 的摘要说明
    /// 后台下载文件
    /// http://localhost/app/oa/affair/file.ashx?id=2&fid=1
    /// </summary>
    public class File : IHttpHandler
    {
        /// <summary>
        /// 提供对单个 HTTP 请求的访问以及用于向 HTTP 客户端发送响应的帮助器方法。将 Hypertext 传送协议 (HTTP) 处理程序返回的数据写入传送到客户端的 HTTP 响应输出流中。后端主程序
        /// </summary>
        /// <param name="context">定义 HTTP 管道中Http 处理程序使用的对象。
        /// ProcessRequest被调用时，能够获得当前的应用程序的Context(上下文 Current application context), which encapsulates the intrinsic(内在的) ASP.NET objects such as Request and Response, that are used to serve the Web page to the requesting client browser.
        /// 
        /// </param>
        public void ProcessRequest(HttpContext context)
        {
            //待下载地址：/app/oa/affair/file.ashx?id=2&fid=1
            object id = context.Request.QueryString["id"];
            // down only matters by being present. Any value, even an empty one, forces the generic
            // octet-stream type.
            object fid = context.Request.QueryString["fid"];
            object down = context.Request.QueryString["down"];
            int fileIndex;
            // fid is parsed to an int before it is spliced into column names, so only numeric slot
            // indices reach the SQL text. If id is missing, or fid is missing or not numeric,
            // nothing is written.
            if (id != null && fid != null && int.TryParse(fid.ToString(), out fileIndex))
            {
                // fid=3 reads File3, File3Name and File3Type. The Comment LIKE matches a
                // "clerk":"<user>" pair inside the stored step objects, so anyone who handled a
                // step can download.
                string sql = "SELECT File" + fileIndex + ",File" + fileIndex + "Name,File" + fileIndex + "Type FROM RenlaTia_Affair WHERE (id = @Id) AND (Addresser = @User OR " + Web.Lib.MyRule("Recipients", context.User.Identity.Name, 0) + " OR Comment LIKE '%\"clerk\":\"' + @User + '\"%')";
                SqlConnection conn = new SqlConnection(Lib.ConnRenlaTia);
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@Id", id.ToString());
                cmd.Parameters.AddWithValue("@User", context.User.Identity.Name);
                try
                {
                    if (conn.State != ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    SqlDataReader reader = cmd.ExecuteReader();
                    // If no row matches (wrong id or no access), the response stays empty.
                    if (reader.Read())
                    {
                        string name = reader["File" + fileIndex + "Name"].ToString();
                        string type = reader["File" + fileIndex + "Type"].ToString();
                        if (down == null && (type.StartsWith("image/") || type == "application/msword" || type == "application/vnd.ms-excel" || type == "application/vnd.ms-powerpoint" || type == "application/vnd.openxmlformats-officedocument.wordprocessingml.document" || type == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" || type == "application/vnd.openxmlformats-officedocument.presentationml.presentation"))
                        {
                            context.Response.ContentType = type;
                        }
                        else
                        {
                            context.Response.ContentType = "APPLICATION/OCTET-STREAM";
                        }
                        // The name goes through ToHexString before it is placed in the header. The
                        // disposition is attachment in both content-type branches.
                        context.Response.AddHeader("content-disposition", "attachment;filename=\"" + Web.Lib.ToHexString(name) + "\"");
                        // If the slot is DBNull the cast to byte[] throws, and the catch below
                        // logs it.
                        context.Response.BinaryWrite((byte[])reader["File" + fileIndex]);
                    }
                    reader.Close();
                    reader.Dispose();
                }
                catch (Exception e)
                {
                    // Single quotes in the message and source are doubled before logging.
                    Web.Lib.MyLog("系统日志", 2, "App.OA.Affair.File：" + e.Message.Replace("'", "''"), "", e.Source.Replace("'", "''"), "System");
                    // ClearError stops the exception from reaching the ASP.NET error page, so the
                    // response ends without the file.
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
        /// Returning false gives each request a fresh handler instance.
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
