/*
 * Code-behind for a SQL Server maintenance page with two views switched by a menu: backup and
 * shrink in the first, restore and file delete in the second. The selectable databases are the
 * SqlClient connection strings from configuration, and backup files sit in App_Data_Backup, two
 * folders above the page. The backup and restore SQL is the selected radio item's value, used as a
 * format string and filled with the file path and option values. After a backup or delete, both
 * file lists are rebound. The size label is refreshed when the first view's database list binds or
 * changes, and after shrinking.
 */
using System;
using System.IO;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;

namespace RenlaTia.App.Sys
{
    public class Backup : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected Menu Menu1;
        protected MultiView MultiView1;
        protected View View1;
        protected SqlDataSource SqlDataSource1;
        protected FormView FormView1;
        protected View View2;
        protected FormView FormView2;
        protected Literal ltlTip;

        protected void Page_Load(object sender, EventArgs e)
        {
            // These settings mark the response as already expired and not storable, so a reload
            // fetches current file lists and sizes.
            Response.Expires = 0;
            Response.Cache.SetNoStore();
            Response.AppendHeader("Pragma", "no-cache");
        }

        protected void Menu1_MenuItemClick(object sender, MenuEventArgs e)
        {
            // Menu item values are view indexes. A non-numeric value makes Int32.Parse throw.
            MultiView1.ActiveViewIndex = Int32.Parse(Menu1.SelectedValue);
        }

        #region 备份

        /// <summary>
        /// Adds only connection strings whose provider is System.Data.SqlClient. The shown text
        /// drops every "Conn" from the name (e.g. "ConnWeb" shows as "Web"), while the item value
        /// keeps the full name for the connection-string lookups.
        /// </summary>
        protected void DB_Init(object sender, EventArgs e)
        {
            DropDownList ddl = sender as DropDownList;
            for (int i = 0; i < ConfigurationManager.ConnectionStrings.Count; i++)
            {
                ListItem item = new ListItem(ConfigurationManager.ConnectionStrings[i].Name.Replace("Conn", ""), ConfigurationManager.ConnectionStrings[i].Name);
                if (ConfigurationManager.ConnectionStrings[i].ProviderName == "System.Data.SqlClient")
                    ddl.Items.Add(item);
            }
        }

        protected void OBJ_Init(object sender, EventArgs e)
        {
            DropDownList ddl = sender as DropDownList;
            // In the browser, choosing any entry but the first while the DN checkbox is checked
            // navigates to BackupDown.ashx with the chosen value.
            ddl.Attributes["onChange"] = "if(this.selectedIndex != 0 && document.all.DN.checked){location.href = 'BackupDown.ashx?obj=' + this.options[this.selectedIndex].value;}";
        }

        /// <summary>
        /// Returns the backup folder's file names. When title is true, it inserts a "新建文件" label at
        /// index 0 showing the total size of all files through Web.Lib.MaxUnit. Run_Click
        /// recognises that label by its prefix.
        /// </summary>
        protected ArrayList GetFiles(bool title)
        {
            string path = Server.MapPath("../../App_Data_Backup/");
            DirectoryInfo di = new DirectoryInfo(path);
            FileInfo[] fiArr = di.GetFiles();
            ArrayList arr = new ArrayList();
            if (title)
            {
                long fileLength = 0;
                foreach (FileInfo fi in fiArr)
                {
                    arr.Add(fi.Name);
                    fileLength += fi.Length;
                }
                arr.Insert(0, "新建文件（已用空间" + Web.Lib.MaxUnit(fileLength) + "）");
            }
            else
            {
                foreach (FileInfo fi in fiArr)
                {
                    arr.Add(fi.Name);
                }
            }
            return arr;
        }

        protected void Run_Click(object sender, EventArgs e)
        {
            string path = Server.MapPath("../../App_Data_Backup/");

            DropDownList ddlDB = FormView1.FindControl("DB") as DropDownList;
            RadioButtonList OP = FormView1.FindControl("OP") as RadioButtonList;
            string obj = ((DropDownList)FormView1.FindControl("OBJ")).SelectedValue;
            string init = ((RadioButtonList)FormView1.FindControl("INIT")).SelectedValue;
            string compression = ((RadioButtonList)FormView1.FindControl("COMPRESSION")).SelectedValue;
            // The first list entry starts with 新建文件, so choosing it builds a new name from the
            // database text, ten digits of the current time (yyMMddHHmm) and a suffix for the
            // backup type. For example, database "Web" with a full backup gets "Web", ten digits,
            // then "Full.bak". Any other operation text adds no suffix.
            if (obj.StartsWith("新建文件"))
            {
                string DBName = ddlDB.SelectedItem.Text;
                obj = DBName + DateTime.Now.ToString("yyMMddHHmm");
                switch (OP.SelectedItem.Text)
                {
                    case "完整备份":
                        obj += "Full.bak";
                        break;
                    case "差异备份":
                        obj += "Diff.bak";
                        break;
                    case "事务日志备份":
                        obj += "Log.bak";
                        break;
                    default:
                        break;
                }
            }

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings[ddlDB.SelectedValue].ConnectionString);           
            // OP's selected value is a SQL template: {0} receives the full backup file path, {1}
            // the INIT choice and {2} the COMPRESSION choice. The statement itself is defined by
            // those templates.
            SqlCommand comm = new SqlCommand(String.Format(OP.SelectedValue, path + obj, init, compression), conn);
            try
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                // 600 seconds replaces the 30-second default, leaving room for long backups.
                comm.CommandTimeout = 600;
                comm.ExecuteNonQuery();

                // On success, both file lists rebind so the new file shows in the backup and
                // restore views.
                ltlTip.Text = "源数据库 " + ddlDB.SelectedItem.Text + " " + OP.SelectedItem.Text + "成功！";
                ((DropDownList)FormView1.FindControl("OBJ")).DataBind();
                ((DropDownList)FormView2.FindControl("OBJ2")).DataBind();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                comm.Dispose();
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Shrinks the database behind the backup view's selected connection. It sets recovery to
        /// SIMPLE, runs DBCC SHRINKDATABASE on DB_NAME(), sets recovery to FULL, then refreshes the
        /// size label. The database ends in FULL recovery whatever model it had before.
        /// </summary>
        protected void ZIP_Click(object sender, EventArgs e)
        {
            DropDownList ddlDB = FormView1.FindControl("DB") as DropDownList;
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings[ddlDB.SelectedValue].ConnectionString);
            string sql = @"DECLARE @DB VARCHAR(500);
            SET @DB = DB_NAME();
            EXEC('ALTER DATABASE [' + @DB + '] SET RECOVERY SIMPLE');
            DBCC SHRINKDATABASE(@DB);
            SET @DB = DB_NAME();
            EXEC('ALTER DATABASE [' + @DB + '] SET RECOVERY FULL');";
            SqlCommand comm = new SqlCommand(sql, conn);
            try
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                comm.CommandTimeout = 600;
                comm.ExecuteNonQuery();
                DB_Size();
                ltlTip.Text = "源数据库 " + ddlDB.SelectedItem.Text + " 压缩成功！";
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                comm.Dispose();
                conn.Close();
                conn.Dispose();
            }
        }
        #endregion

        #region 恢复
        /// <summary>
        /// Restore reads its own database list, DB2. OP2's value is a template where {0} is the
        /// backup file path and {1} the RECOVERY choice.
        /// </summary>
        protected void Run2_Click(object sender, EventArgs e)
        {
            string path = Server.MapPath("../../App_Data_Backup/");

            DropDownList ddlDB = FormView2.FindControl("DB2") as DropDownList;
            RadioButtonList OP = FormView2.FindControl("OP2") as RadioButtonList;
            string obj = ((DropDownList)FormView2.FindControl("OBJ2")).SelectedValue;
            string recovery = ((RadioButtonList)FormView2.FindControl("RECOVERY")).SelectedValue;
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings[ddlDB.SelectedValue].ConnectionString);
            SqlCommand comm = new SqlCommand(String.Format(OP.SelectedValue, path + obj, recovery), conn);
            try
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                comm.CommandTimeout = 600;
                comm.ExecuteNonQuery();
                ltlTip.Text = "目标数据库 " + ddlDB.SelectedItem.Text + " 还原成功！";
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                comm.Dispose();
                conn.Close();
                conn.Dispose();
            }
        }

        protected void DEL_Click(object sender, EventArgs e)
        {
            string obj = ((DropDownList)FormView2.FindControl("OBJ2")).SelectedValue;
            // An empty selection does nothing. Otherwise the file is removed from the backup
            // folder and both lists rebind so it disappears from each view.
            if (!string.IsNullOrEmpty(obj))
            {
                File.Delete(Server.MapPath("../../App_Data_Backup/") + obj);
                ltlTip.Text = "数据库文件 " + obj + " 删除成功！";
                ((DropDownList)FormView1.FindControl("OBJ")).DataBind();
                ((DropDownList)FormView2.FindControl("OBJ2")).DataBind();
            }
        }
        #endregion

        #region 其他
        /// <summary>
        /// Refreshes the size label each time the database list raises DataBound.
        /// </summary>
        protected void DB_DataBound(object sender, EventArgs e)
        {
            DB_Size();
        }

        protected void DB_SelectedIndexChanged(object sender, EventArgs e)
        {
            DB_Size();
        }

        /// <summary>
        /// Always reads the first view's DB list. sysfiles sizes count 8 KB pages, so size*8/1024
        /// gives megabytes per file using integer division. For example, 12800 pages gives 100. The
        /// sum is shown as whole megabytes followed by "M".
        /// </summary>
        protected void DB_Size()
        {
            int dbSize = 0;
            DropDownList ddlDB = FormView1.FindControl("DB") as DropDownList;
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings[ddlDB.SelectedValue].ConnectionString);
            SqlCommand comm = new SqlCommand("select sum(size * (8192/1024)/1024) from sysfiles", conn);
            try
            {
                if (conn.State != ConnectionState.Open)
                {
                    conn.Open();
                }
                comm.CommandTimeout = 600;
                dbSize = Convert.ToInt32(comm.ExecuteScalar());
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                comm.Dispose();
                conn.Close();
                conn.Dispose();
            }
            ((Label)FormView1.FindControl("lblSize")).Text = dbSize.ToString() + "M";
        }

        #endregion
    }
}
