/*
 * Serves an image attachment of a knowledge entry, optionally cropped to a requested size and
 * re-encoded. The query joins the entry to its kind, so access is granted by sender, by the
 * recipients rule, or by the kind's RuleRead rule. Small enough or unsized images go out as stored
 * bytes. Larger ones are centre-cropped to the target ratio, drawn on white and encoded with the
 * stored format's encoder at the given quality.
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

namespace RenlaTia.App.OA.Lore {
    public class Img : IHttpHandler {
        /// <summary>
        /// These are per-request state changed by ProcessRequest, which is why IsReusable is false.
        /// </summary>
        public int width = 0;
        public int height = 0;
        public int quality = 80;
        public void ProcessRequest(HttpContext context) {
            var id = context.Request.QueryString["id"];
            var fid = context.Request.QueryString["fid"];
            if (id != null && fid != null) {
                if (context.Request.QueryString["width"] != null) {
                    width = Convert.ToInt32(context.Request.QueryString["width"]);
                }
                // The mobile width of 358 overrides any width parameter. Because it is applied
                // before height is read, a height parameter still combines with it.
                if (context.Request.Cookies["Mobile"] != null && Convert.ToBoolean(context.Request.Cookies["Mobile"].Value)) {
                    width = 358;//移动终端时图片大小可变
                }
                if (context.Request.QueryString["height"] != null) {
                    height = Convert.ToInt32(context.Request.QueryString["height"]);
                }
                if (context.Request.QueryString["quality"] != null) {
                    quality = Convert.ToInt32(context.Request.QueryString["quality"]);
                }
                Bitmap originalImage = null;
                Bitmap newImage = null;
                Graphics graphic = null;
                MemoryStream ms = new MemoryStream();
                try {
                    // The id is inlined as an integer and fid picks the column pair, so fid=1
                    // reads File1 and File1Type. @p0 is the login name. The two MyRule conditions
                    // are built with different mode arguments, 2 and 1.
                    var t = Web.Lib.GetTable("SELECT RenlaTia_Lore.File" + Convert.ToInt32(fid) + ",RenlaTia_Lore.File" + Convert.ToInt32(fid) + "Type FROM RenlaTia_Lore INNER JOIN RenlaTia_LoreKind ON RenlaTia_Lore.Kind = RenlaTia_LoreKind.Code WHERE RenlaTia_Lore.Id = " + Convert.ToInt32(id)
                        + " AND (RenlaTia_Lore.Addresser = @p0 OR " + Web.Lib.MyRule("RenlaTia_Lore.Recipients", context.User.Identity.Name, 2) + " OR " + Web.Lib.MyRule("RenlaTia_LoreKind.RuleRead", context.User.Identity.Name, 1) + ")", context.User.Identity.Name);
                    var r = t.Rows.Count > 0 ? t.Rows[0] : null;
                    // No row, or a stored type not starting with image/, means nothing is written.
                    if (r != null && r[1].ToString().StartsWith("image/")) {
                        //载入原图片
                        originalImage = new Bitmap(new MemoryStream((byte[])r[0]));
                        // Both zero, or both requested sides at least the original's, means no
                        // resize is needed.
                        if ((width == 0 && height == 0) || (width >= originalImage.Width && height >= originalImage.Height)) {
                            context.Response.ClearContent();
                            context.Response.ContentType = r[1].ToString(); //"image/jpeg"
                            context.Response.BinaryWrite((byte[])r[0]);
                        } else {
                            double originalR = originalImage.Width * 1.0 / originalImage.Height;//重新计算宽度和高度
                            // A missing side is derived from the original ratio: a 1000x500
                            // original (ratio 2) with height=100 gets width 200.
                            if (width == 0) {
                                width = Convert.ToInt32(height * originalR);
                            } else if (height == 0) {
                                height = Convert.ToInt32(width / originalR);
                            }
                            //计算截取尺寸
                            double R = width * 1.0 / height;
                            // For a 600x800 portrait asked for 300x100, R=3 exceeds the original's
                            // 0.75. The source is then the full 600 wide by 600/3=200 high, at
                            // y=(800-200)/2=300.
                            double sourceWidth = originalR > R ? originalImage.Height * R : originalImage.Width;
                            double sourceHeight = originalR > R ? originalImage.Height : originalImage.Width / R;
                            Rectangle sourceRectangle = new Rectangle(Convert.ToInt32((originalImage.Width - sourceWidth) / 2),
                                Convert.ToInt32((originalImage.Height - sourceHeight) / 2),
                                (int)sourceWidth, (int)sourceHeight);
                            Rectangle destinationRectangle = new Rectangle(0, 0, width, height);
                            //绘制新图片
                            newImage = new Bitmap(width, height);
                            graphic = Graphics.FromImage(newImage);
                            graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            graphic.SmoothingMode = SmoothingMode.HighQuality;
                            // Pixels the drawing leaves uncovered, including transparent ones,
                            // come out white.
                            graphic.Clear(Color.White);//清除画面为白色
                            //复制新的图形
                            graphic.DrawImage(originalImage, destinationRectangle, sourceRectangle, GraphicsUnit.Pixel);
                            //以下代码为保存图片时，设置压缩质量
                            EncoderParameters encoderParams = new EncoderParameters();
                            encoderParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);//设置压缩的比例1-100
                            //获得包含有关内置图像编码解码器的信息的ImageCodecInfo 对象。
                            ImageCodecInfo[] arrayICI = ImageCodecInfo.GetImageEncoders();
                            ImageCodecInfo jpegICIinfo = null;
                            // The stored MIME type selects the encoder, so a stored PNG is
                            // re-encoded as PNG.
                            for (int x = 0; x < arrayICI.Length; x++) {
                                if (arrayICI[x].MimeType == r[1].ToString()) {
                                    jpegICIinfo = arrayICI[x];
                                }
                            }
                            if (jpegICIinfo != null) {
                                //设置质量
                                newImage.Save(ms, jpegICIinfo, encoderParams);
                            } else {
                                //保存
                                newImage.Save(ms, ImageFormat.Jpeg);
                            }
                            context.Response.ClearContent();
                            // The stored type is sent in both branches, including after the JPEG
                            // fallback save.
                            context.Response.ContentType = r[1].ToString(); //"image/jpeg"
                            context.Response.BinaryWrite(ms.ToArray());
                        }
                    }
                } catch (Exception e) {
                    // The failure is recorded through Web.Lib.MyLog with quotes doubled, and then
                    // cleared.
                    Web.Lib.MyLog("系统日志", 2, "OA.Lore.Img：" + e.Message.Replace("'", "''"), "", e.Source.Replace("'", "''"), "System");
                    context.Server.ClearError();
                } finally {
                    // Only the objects created before the exit are non-null. These checks let an
                    // early return or failure skip the rest.
                    if (originalImage != null)
                        originalImage.Dispose();
                    if (newImage != null)
                        newImage.Dispose();
                    if (graphic != null)
                        graphic.Dispose();
                    if (ms != null)
                        ms.Dispose();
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
