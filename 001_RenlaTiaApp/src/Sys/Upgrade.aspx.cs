/*
 * Administrative page with two views switched by a menu: software license registration, and
 * upgrade packages stored through SqlDataSource1. For packages, the selected version is kept in
 * ViewState, so rebinding the version list after an insert, update or delete selects it again.
 * btnRun executes the package's SQL text against a chosen SqlClient connection. License changes,
 * whether registered here or deleted from the grid, reload the license and refresh the same
 * application-wide values.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace RenlaTia.App.Sys
{
    public partial class Upgrade : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Expires = 0;
            Response.Cache.SetNoStore();
            Response.AppendHeader("Pragma", "no-cache");

            if (!IsPostBack)
            {
                DropDownList1.DataBind();
                // Only connection strings whose provider is System.Data.SqlClient are offered,
                // since btnRun opens the chosen one with SqlConnection.
                for (int i = 0; i < ConfigurationManager.ConnectionStrings.Count; i++)
                {
                    ListItem item = new ListItem(ConfigurationManager.ConnectionStrings[i].Name, ConfigurationManager.ConnectionStrings[i].Name);
                    if (ConfigurationManager.ConnectionStrings[i].ProviderName == "System.Data.SqlClient")
                        ddlConnStr.Items.Add(item);
                }
                // Shows the physical path of the App_Data folder two levels above this page.
                db_Path.Text = Server.MapPath("../../App_Data");
            }
        }

        protected void ReleaseDateTextBox_Init(object sender, EventArgs e)
        {
            ((TextBox)sender).Text = DateTime.Today.ToShortDateString();
        }

        protected void DropDownList1_DataBound(object sender, EventArgs e)
        {
            // Selects the version remembered in ViewState each time the list is bound, including
            // the rebinds after insert, update and delete.
            if (this.ViewState["Version"] != null)
            {
                ((DropDownList)sender).SelectedValue = this.ViewState["Version"].ToString();
            }
        }

        protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ViewState["Version"] = ((DropDownList)sender).SelectedValue;
            // Switching versions drops any pending edit or insert and shows the chosen package
            // read-only.
            FormView1.ChangeMode(FormViewMode.ReadOnly);
        }

        protected void SqlDataSource1_Inserted(object sender, SqlDataSourceStatusEventArgs e)
        {
            // The data source's Inserted event fires before FormView1_ItemInserted, so the new
            // version is stored here before that handler rebinds the list and DataBound selects
            // it.
            this.ViewState["Version"] = e.Command.Parameters["@Version"].Value.ToString();
        }

        protected void FormView1_ItemInserted(object sender, FormViewInsertedEventArgs e)
        {
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "alert('成功：当前升级包增加成功！');", true);
            DropDownList1.DataBind();
        }

        protected void FormView1_ItemUpdated(object sender, FormViewUpdatedEventArgs e)
        {
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "alert('成功：当前升级包更新成功！');", true);
            DropDownList1.DataBind();
            // Setting DefaultMode here makes the FormView return to read-only after the update
            // instead of staying in edit mode.
            FormView1.DefaultMode = FormViewMode.ReadOnly;
        }

        protected void FormView1_ItemDeleted(object sender, FormViewDeletedEventArgs e)
        {
            ClientScript.RegisterClientScriptBlock(this.GetType(), "", "alert('成功：当前升级包删除成功！');", true);
            DropDownList1.DataBind();
            FormView1.DefaultMode = FormViewMode.ReadOnly;
        }

        protected void btnRun_Click(object sender, EventArgs e)
        {
            TextBox UpdateDataBaseTextBox = FormView1.FindControl("UpdateDataBaseTextBox") as TextBox;
            // The FormView's current template must contain UpdateDataBaseTextBox, which holds the
            // package's SQL.
            string UpCommand = UpdateDataBaseTextBox.Text.Trim();
            if (UpCommand != string.Empty)
            {
                string returnMsg = "";
                // Commands are separated by '|', so a '|' inside one statement would split it;
                // blank pieces are skipped.
                string[] cmdArray = UpCommand.Split('|');
                SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings[ddlConnStr.SelectedValue].ConnectionString);
                SqlCommand myCommand = new SqlCommand();
                try
                {
                    for (int i = 0; i < cmdArray.Length; i++)
                    {
                        if (cmdArray[i].Trim() != string.Empty)
                        {
                            if ((cmdArray[i] != null) && (cmdArray[i] != ""))
                            {
                                myCommand.Connection = myConnection;
                                // Each command may run for up to 600 seconds.
                                myCommand.CommandTimeout = 600;
                                myCommand.CommandText = cmdArray[i];
                                // The connection opens once, before the first non-blank command,
                                // and stays open for the rest of the loop.
                                if (myConnection.State != ConnectionState.Open) myConnection.Open();
                                // ExecuteNonQuery returns an int, so o is never null and each
                                // count is appended with no separator: a CREATE TABLE (reporting
                                // -1) followed by an UPDATE touching 2 rows yields '-12'.
                                object o = myCommand.ExecuteNonQuery();
                                if (o != null)
                                {
                                    returnMsg += o.ToString();
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // No transaction wraps the loop, so commands run before an exception stay
                    // applied; the exception still propagates after cleanup.
                    myCommand.Dispose();
                    myConnection.Close();
                    myConnection.Dispose();
                }
                if (!string.IsNullOrEmpty(returnMsg))
                {
                    ClientScript.RegisterClientScriptBlock(this.GetType(), "", "alert('" + returnMsg + "');", true);
                }
            }
        }

        protected void btnRegSoft_Click(object sender, EventArgs e)
        {
            // The dropdown value "0" means a custom count typed into tbxLicenses; any other value
            // is itself the count.
            string licenses = ddlLicenses.SelectedValue == "0" ? tbxLicenses.Text : ddlLicenses.SelectedValue;
            //设置许可证
            if(Web.Lib.SetLicenses(ddlProductCode.SelectedItem.Text, ddlProductCode.SelectedValue, tbxRegName.Text, tbxRegCode.Text, licenses, tbxExpiredDate.Text))
            {
                //重新获取许可证
                string[] license = Web.Lib.GetLicenses(ddlProductCode.SelectedValue);
                // GetLicenses must return at least five entries: index 3 becomes AppLicense, and
                // index 4, when nonempty, adds an expiry note to AppTitle. With entries A, B, C,
                // 50 and an empty fifth, AppTitle is 'AB [C 50用户] '.
                Application["RegName"] = license[0];
                Application["AppName"] = license[1];
                Application["AppTitle"] = license[0] + license[1] + " [" + license[2] + " " + license[3] + "用户] " + (string.IsNullOrEmpty(license[4]) ? "" : "[" + license[4] + "到期]");
                Application["AppLicense"] = license[3];
                ClientScript.RegisterClientScriptBlock(this.GetType(), "", "alert('成功：软件注册成功！');", true);
            }
            else
            {
                ClientScript.RegisterClientScriptBlock(this.GetType(), "", "alert('失败：软件注册失败！');", true);
            }
        }

        protected void GridView1_RowDeleted(object sender, GridViewDeletedEventArgs e)
        {
            // Keys carries the deleted row's ProductCode. The Application values are rebuilt
            // exactly as in btnRegSoft_Click, so the two must change together.
            string[] license = Web.Lib.GetLicenses(((System.Collections.IDictionary)e.Keys)["ProductCode"].ToString());
            Application["RegName"] = license[0];
            Application["AppName"] = license[1];
            Application["AppTitle"] = license[0] + license[1] + " [" + license[2] + " " + license[3] + "用户] " + (string.IsNullOrEmpty(license[4]) ? "" : "[" + license[4] + "到期]");
            Application["AppLicense"] = license[3];
        }

        protected void cbxUpgrade_CheckedChanged(object sender, EventArgs e)
        {
            GridViewRow rows = ((CheckBox)sender).NamingContainer as GridViewRow;
            // Checked.ToString() writes 'True' or 'False'; the row's key comes from
            // GridView1.DataKeys at the checkbox's row index.
            Web.Lib.SetField("system_Licenses", "Upgrade = '" + ((CheckBox)sender).Checked + "'", "Id = '" + GridView1.DataKeys[rows.RowIndex].Value + "'");
        }

        protected void Menu1_MenuItemClick(object sender, MenuEventArgs e)
        {
            // Each menu item's value must be the index of its view in MultiView1.
            MultiView1.ActiveViewIndex = int.Parse(Menu1.SelectedValue);
        }
    }
}
