/*
 * Sends one file stored in a RenlaTia_Lore row as the response body. The query string gives the
 * row id, a one-digit slot fid that picks the FileN, FileNName and FileNType columns, and an
 * optional down flag. The query returns the row only to its addresser, to users matched by
 * Recipients under MyRule option 2, or to users matched by the kind's RuleRead under option 1. No
 * row, a bad fid or any logged error leaves the response empty.
 */
using System;
using System.Web;
using System.Data.SqlClient;

namespace RenlaTia.App.OA.Lore
{
    public class File : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            object Id = context.Request.QueryString["id"];
            object Fid = context.Request.QueryString["fid"];
            object Down = context.Request.QueryString["down"];
            // fid is pasted into column names, so only a single digit passes; fid=3 reads File3,
            // File3Name and File3Type.
            if (Id != null && Fid != null && System.Text.RegularExpressions.Regex.IsMatch(Fid.ToString(), "^[0-9]$"))
            {
                string sql = "SELECT RenlaTia_Lore.File" + Fid + ",RenlaTia_Lore.File" + Fid + "Name,RenlaTia_Lore.File" + Fid + "Type"
                    + " FROM RenlaTia_Lore INNER JOIN RenlaTia_LoreKind ON RenlaTia_Lore.Kind = RenlaTia_LoreKind.Code WHERE RenlaTia_Lore.Id = @Id"
                    + " AND (RenlaTia_Lore.Addresser = @User OR " + Web.Lib.MyRule("RenlaTia_Lore.Recipients", context.User.Identity.Name, 2) + " OR " + Web.Lib.MyRule("RenlaTia_LoreKind.RuleRead", context.User.Identity.Name, 1) + ")";
                SqlConnection conn = new SqlConnection(Lib.ConnRenlaTia);
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@Id", Id.ToString());
                cmd.Parameters.AddWithValue("@User", context.User.Identity.Name);
                try
                {
                    conn.Open();
                    SqlDataReader reader = cmd.ExecuteReader();
                    if (reader.Read())
                    {
                        string FileName = reader[1].ToString();
                        string FileType = reader[2].ToString();
                        // Without down, an image keeps its stored content type; everything else is
                        // sent as a generic binary stream.
                        context.Response.ContentType = Down == null && FileType.StartsWith("image/") ? FileType : "APPLICATION/OCTET-STREAM";
                        context.Response.AddHeader("content-disposition", "attachment;filename=\"" + Web.Lib.ToHexString(FileName) + "\"");
                        context.Response.BinaryWrite((byte[])reader[0]);
                    }
                    reader.Close();
                }
                catch (Exception ex)
                {
                    Web.Lib.MyLog("系统日志", 2, "App.OA.Lore.File：" + ex.Message, "", ex.Source, "System");
                }
                finally
                {
                    cmd.Dispose();
                    conn.Close();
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
