/*
 * Accepts a multi-file upload from a logged-in user and stores each file as a binary attachment on
 * a RenlaTia_Lore record. Images wider than 700 pixels are first scaled down to that width. With
 * no record id, the first file inserts a new row into slot File0, and the new key is reused so
 * later files in the same request fill the next free slots File1 to File9 of that row. The handler
 * replies with a JSON array holding one entry per stored file: record id, slot index, file name
 * and readable size.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Data.SqlClient;
using System.Text;
using System.IO;

namespace RenlaTia.App.OA.Lore.Adm
{
    /// <summary>
    /// Upload 的摘要说明
    /// </summary>
    public class Upload : IHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        public void ProcessRequest(HttpContext context)
        {
            HttpFileCollection files = HttpContext.Current.Request.Files;
            if (files.Count > 0)
            {
                // Connection and command are created once and shared by every file in the loop.
                // Only the parameter values and CommandText change per file, and the finally block
                // closes both.
                SqlConnection conn = new SqlConnection(Lib.ConnRenlaTia);
                SqlCommand cmd = new SqlCommand();
                //以二进制形式保存
                cmd.Parameters.Add("@File", SqlDbType.Image);
                cmd.Parameters.Add("@Kind", SqlDbType.NVarChar);
                cmd.Parameters.Add("@FileName", SqlDbType.NVarChar);
                cmd.Parameters.Add("@FileType", SqlDbType.NVarChar);
                cmd.Connection = conn;
                // Large binary values can make a statement slow, so the timeout is raised from the
                // default to 600 seconds.
                cmd.CommandTimeout = 600;//执行超时时间10分钟
                try
                {
                    if (conn.State != System.Data.ConnectionState.Open)
                    {
                        conn.Open();
                    }
                    // The session dictionary must hold the keys "user" and "name". They are read
                    // only when a new record is inserted.
                    System.Collections.Generic.Dictionary<string, string> userData = (System.Collections.Generic.Dictionary<string, string>)context.Session["userData"];
                    // An empty "id" or the literal text "null" means a new record. Any other value
                    // is treated as the numeric key of an existing row.
                    string id = context.Request.Form["id"];
                    string kind = context.Request.Form["kind"];
                    // Holds the existing row's ten file-name columns. It is loaded once on the
                    // first update and then kept current in memory so each later file finds the
                    // next empty slot.
                    DataRow drLore = null;
                    StringBuilder sb = new StringBuilder();
                    //多文件上传
                    for (int i = 0; i < files.Count; i++)
                    {
                        HttpPostedFile postedFile = context.Request.Files[i];
                        //文件名
                        string fileName = System.IO.Path.GetFileName(postedFile.FileName);
                        //二进制流
                        byte[] fileData = new byte[postedFile.ContentLength];
                        postedFile.InputStream.Read(fileData, 0, postedFile.ContentLength);
                        //image压缩
                        if (postedFile.ContentType.Contains("image/"))
                        {
                            int imgSize = 700;//最大尺寸宽700
                            System.Drawing.Bitmap image = new System.Drawing.Bitmap(new MemoryStream(fileData));
                            double imgScale = image.Height * 1.0 / image.Width;
                            int imgHeight = Convert.ToInt32(imgSize * imgScale);
                            // Because imgHeight is 700 × height / width, both tests reduce to
                            // "width is greater than 700". Narrower images keep their original
                            // bytes and are not re-encoded.
                            if (imgSize < image.Width || imgHeight < image.Height)
                            {
                                //新建画布
                                double cvScale = imgSize * 1.0 / imgHeight;
                                double svWidth = imgScale > cvScale ? image.Height * cvScale : image.Width;
                                double svHeight = imgScale > cvScale ? image.Height : image.Width / cvScale;
                                System.Drawing.Rectangle src = new System.Drawing.Rectangle(Convert.ToInt32((image.Width - svWidth) / 2), Convert.ToInt32((image.Height - svHeight) / 2), (int)svWidth, (int)svHeight);
                                System.Drawing.Rectangle dst = new System.Drawing.Rectangle(0, 0, imgSize, imgHeight);
                                System.Drawing.Bitmap canvas = new System.Drawing.Bitmap(imgSize, imgHeight);
                                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(canvas);
                                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                                g.DrawImage(image, dst, src, System.Drawing.GraphicsUnit.Pixel);
                                MemoryStream cvStream = new MemoryStream();
                                //原图代码格式
                                System.Drawing.Imaging.ImageCodecInfo[] ici = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
                                System.Drawing.Imaging.ImageCodecInfo info = null;
                                foreach (System.Drawing.Imaging.ImageCodecInfo ii in ici)
                                {
                                    if (ii.MimeType == postedFile.ContentType) { info = ii; }
                                }
                                if (info != null)
                                {
                                    System.Drawing.Imaging.EncoderParameters parameters = new System.Drawing.Imaging.EncoderParameters(1);
                                    parameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, 80L);
                                    //编码图片
                                    canvas.Save(cvStream, info, parameters);
                                }
                                else
                                {
                                    canvas.Save(cvStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                                }
                                // The stored bytes, and so the FileNSize column, are the
                                // re-encoded length. The JSON reply below still reports
                                // postedFile.ContentLength, the uploaded length.
                                fileData = cvStream.ToArray();
                                g.Dispose(); canvas.Dispose(); cvStream.Dispose();
                            }
                            image.Dispose();
                        }
                        cmd.Parameters["@File"].Value = fileData;
                        cmd.Parameters["@Kind"].Value = kind ?? "";
                        cmd.Parameters["@FileName"].Value = fileName;
                        cmd.Parameters["@FileType"].Value = postedFile.ContentType;
                        //id为空，新建记录
                        if (id == "" || id == "null")
                        {
                            cmd.CommandText = "INSERT INTO RenlaTia_Lore (Kind,Addresser,AddresserText,File0,File0Name,File0Type,File0Size) VALUES(@Kind,@Addresser,@AddresserText,@File,@FileName,@FileType," + fileData.Length + "); SELECT SCOPE_IDENTITY()";
                            cmd.Parameters.AddWithValue("@Addresser", userData["user"]);
                            cmd.Parameters.AddWithValue("@AddresserText", userData["name"]);
                            id = cmd.ExecuteScalar().ToString();
                            sb.Append((sb.Length == 0 ? "" : ",") + "{\"id\":\"" + id + "\",\"fid\":\"0\",\"fileName\":\"" + Web.Lib.FmtJson(fileName) + "\",\"fileSize\":\"" + Web.Lib.MaxUnit(postedFile.ContentLength) + "\"}");
                            continue;
                        }
                        //id存在，更新记录
                        if (drLore == null)
                        {
                             // Parsing as a long makes a non-numeric id throw here, before any
                             // query is built. The re-formatted digits are what the UPDATE text
                             // uses.
                             id = long.Parse(id).ToString();
                             drLore = Lib.GetFields("RenlaTia_Lore", "File0Name,File1Name,File2Name,File3Name,File4Name,File5Name,File6Name,File7Name,File8Name,File9Name", "id = " + id);
                        }
                        int j = 0;
                        // The ten slots are scanned in order, and the first one whose name column
                        // is null or empty receives the file.
                        for (; j <= 9; j++)
                        {
                            if (string.IsNullOrEmpty(drLore["File" + j + "Name"].ToString()))
                            {
                                cmd.CommandText = "UPDATE RenlaTia_Lore SET Kind = @Kind,File" + j + " = @File,File" + j + "Name = @FileName,File" + j + "Type = @FileType,File" + j + "Size = '" + fileData.Length + "' WHERE id = " + id;
                                cmd.ExecuteScalar();
                                // The slot is marked as taken in the cached row so the next file
                                // in this request goes to the next slot.
                                drLore["File" + j + "Name"] = postedFile.FileName;
                                sb.Append((sb.Length == 0 ? "" : ",") + "{\"id\":\"" + id + "\",\"fid\":" + j + ",\"fileName\":\"" + Web.Lib.FmtJson(fileName) + "\",\"fileSize\":\"" + Web.Lib.MaxUnit(postedFile.ContentLength) + "\"}");
                                break;
                            }
                        }
                        // When j reaches 10 all slots were full. The loop stops, so this file and
                        // any after it are not stored and get no entry in the reply.
                        if (j == 10) { break; }
                    }
                    context.Response.Write("[" + sb + "]");
                }
                catch (Exception)
                {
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

        /// <summary>
        /// Returning false makes ASP.NET create a new handler instance for each request.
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
