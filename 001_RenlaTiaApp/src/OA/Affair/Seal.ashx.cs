/*
 * Returns the image stored for an affair kind, selected by its code. When size is given, the image
 * is rescaled to that height and sent as PNG. Otherwise the stored bytes are sent with their
 * stored type.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Common;

namespace RenlaTia.App.OA.Affair {
    public class Seal : IHttpHandler, IRequiresSessionState {
        public void ProcessRequest(HttpContext context) {
            var code = context.Request.QueryString["code"];
            if (code != null) {
                // Single quotes in code are doubled before it goes into the condition. r[0] is the
                // MIME type and r[1] is the image bytes.
                var r = Lib.GetFields("RenlaTia_AffairKind", "ImageType,Image", "code='" + code.Replace("'", "''") + "'");
                if (r != null) {
                    var size = context.Request.QueryString["size"];
                    if (size != null) {
                        int height = Convert.ToInt32(size);
                        Bitmap originalImage = new Bitmap(new MemoryStream((byte[])r[1]));
                        // Integer arithmetic keeps the aspect ratio: a 300x150 image with size=60
                        // becomes 120x60.
                        int width = height * originalImage.Width / originalImage.Height;
                        Bitmap newImage = new Bitmap(originalImage, width, height);
                        MemoryStream ms = new MemoryStream();
                        newImage.Save(ms, ImageFormat.Png);
                        context.Response.ClearContent();
                        context.Response.ContentType = "image/x-png";
                        context.Response.BinaryWrite(ms.ToArray());
                        ms.Dispose();
                        newImage.Dispose();
                        originalImage.Dispose();
                    } else {
                        context.Response.Clear();
                        context.Response.Buffer = true;
                        context.Response.ContentType = r[0].ToString();
                        context.Response.BinaryWrite((byte[])r[1]);
                    }
                }
            }
        }

        public bool IsReusable {
            get {
                return false;
            }
        }
    }
}
