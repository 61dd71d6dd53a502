/*
 * Sends a named file from the backup folder as a download, or answers 404 when it does not exist.
 * Path.GetFileName keeps only the last part of obj, so "../x" looks for "x" inside that folder,
 * and an absent obj gives the folder path itself, which File.Exists rejects.
 */
using System.IO;
using System.Web;

namespace RenlaTia.App.Sys
{
    /// <summary>
    /// 下载备份文件（~/App_Data_Backup）
    /// </summary>
    public class BackupDown : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            string file = context.Server.MapPath("../../App_Data_Backup/") + Path.GetFileName(context.Request.QueryString["obj"] ?? "");
            if (!File.Exists(file))
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentType = "application/octet-stream";
            context.Response.AddHeader("content-disposition", "attachment;filename=\"" + Web.Lib.ToHexString(Path.GetFileName(file)) + "\"");
            context.Response.WriteFile(file);
        }

        public bool IsReusable
        {
            get { return false; }
        }
    }
}
