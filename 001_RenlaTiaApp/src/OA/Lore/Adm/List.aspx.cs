/*
 * Code-behind for a page listing the current user's knowledge entries, with paging and bulk delete
 * on a GridView. It also exposes two page methods that return JSON for a client-side view. The
 * getKind method lists writable, censored kinds together with the user's entry count in each. The
 * getList method returns the user's entries, filtered by kind and subject text.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using Common;

namespace RenlaTia.App.OA.Lore.Adm {
    public partial class List : System.Web.UI.Page {
        protected void Page_Load(object sender, EventArgs e) {
            tbx_Keyword.Focus();
            if(!IsPostBack) {
                ddl_Kind.DataBind();
            }
        }
        protected void Date1_Init(object sender, EventArgs e) {
            ((TextBox)sender).Text = DateTime.Today.AddYears(-10).ToShortDateString();
        }
        protected void Date2_Init(object sender, EventArgs e) {
            ((TextBox)sender).Text = DateTime.Today.ToShortDateString();
        }
        protected void Addresser_Init(object sender, EventArgs e) {
            // Users in either admin role get "*" instead of their own login name.
            if(Roles.IsUserInRole("OaLoreAdmin") || Roles.IsUserInRole("OaAdmin")) {
                ((HiddenField)sender).Value = "*";
            } else {
                ((HiddenField)sender).Value = User.Identity.Name;
            }
        }
        protected void CleanKeyword(object sender, EventArgs e) {
            tbx_Keyword.Text = "";
        }
        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e) {
            lbl_Total.Text = "当前有" + e.AffectedRows.ToString() + "条记录";
        }
        protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e) {
            // The drop-down sits four levels below the GridView inside its pager row. If that
            // template nesting changes, gv becomes null.
            GridView gv = ((DropDownList)sender).Parent.Parent.Parent.Parent as GridView;
            gv.PageSize = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }
        protected void ddlPageIndex_Init(object sender, EventArgs e) {
            DropDownList ddlPageIndex = sender as DropDownList;
            GridView gv = ddlPageIndex.Parent.Parent.Parent.Parent as GridView;
            // Each item's value is the zero-based page index, and its text shows the page as
            // one-based out of the total. With 3 pages the values are 0–2 and the texts show 1–3.
            for (int i = 0; i < gv.PageCount; i++) {
                ddlPageIndex.Items.Add(new ListItem("第" + (i + 1) + "页/共" + gv.PageCount + "页", i.ToString()));
            }
        }
        protected void ddlPageIndex_SelectedIndexChanged(object sender, EventArgs e) {
            GridView gv = ((DropDownList)sender).Parent.Parent.Parent.Parent as GridView;
            gv.PageIndex = Convert.ToInt32(((DropDownList)sender).SelectedValue);
        }
        protected void GridView1_DataBound(object sender, EventArgs e) {
            // Shows the bottom pager whenever there are rows, even for a single page, so the
            // page-size and page-index lists stay reachable.
            if (GridView1.Rows.Count > 0) {
                GridView1.BottomPagerRow.Visible = true;
            }
        }
        protected void lbtDeleteAll_Click(object sender, EventArgs e) {
            foreach (GridViewRow myrow in GridView1.Rows) {
                if(((CheckBox)myrow.FindControl("cbxCheck")).Checked) {
                    var i = myrow.RowIndex;
                    // The delete parameter is set again before each Delete call, so each checked
                    // row deletes its own key. The log reads Subject from DataKeys, so the grid's
                    // DataKeyNames must include it.
                    SqlDataSource1.DeleteParameters["original_Id"].DefaultValue = GridView1.DataKeys[i].Value.ToString();
                    SqlDataSource1.Delete();
                    Web.Lib.MyLog("应用日志", 1, "删除信息“" + GridView1.DataKeys[i].Values["Subject"].ToString() + "”成功", "", Request.UserHostAddress, User.Identity.Name);
                }
            }
        }
        [WebMethod]
        public static string getKind() {
            // The kind name is indented with full-width spaces, Len(Code)/4-1 of them: a
            // 4-character code gets none and an 8-character code gets one. The total counts only
            // the current user's entries of that kind.
            string data = Web.Lib.ToJson(Lib.GetTable("RenlaTia_LoreKind", "code, Replicate('　',Len([Code])/4-1)+[Name] as name,(SELECT COUNT(*) FROM RenlaTia_Lore WHERE Kind = RenlaTia_LoreKind.Code AND Addresser = '" + HttpContext.Current.User.Identity.Name.Replace("'", "''") + "') AS total", Web.Lib.MyRule("RuleWrite", HttpContext.Current.User.Identity.Name, 1) + " AND Censor = 1 ORDER BY Code"));
            return "{\"data\":" + data + ",\"error\":\"\"}";
        }
        [WebMethod]
        public static string getList(string kind, string search) {
            kind = (kind ?? "").Replace("'", "''");
            search = (search ?? "").Replace("'", "''");
            // An empty kind makes the CASE compare Kind with itself, so every kind matches. The
            // title is the first 18 characters of the subject, style 120 formats sendTime as
            // yyyy-mm-dd hh:mi:ss, and the newest entries come first.
            string sql = "SELECT RenlaTia_Lore.id, RenlaTia_Lore.subject, LEFT (RenlaTia_Lore.Subject, 18) AS title, RenlaTia_Lore.addresserText, CONVERT(VARCHAR(19),RenlaTia_Lore.SendTime,120) AS sendTime,RenlaTia_LoreKind.Code FROM RenlaTia_Lore INNER JOIN RenlaTia_LoreKind ON RenlaTia_Lore.Kind = RenlaTia_LoreKind.Code WHERE RenlaTia_Lore.Censor = 1 AND RenlaTia_Lore.Subject IS NOT NULL AND RenlaTia_Lore.Kind = (CASE WHEN '" + kind + "' = '' THEN RenlaTia_Lore.Kind ELSE '" + kind + "' END) AND RenlaTia_Lore.Subject LIKE '%" + search + "%' AND Addresser = '" + HttpContext.Current.User.Identity.Name.Replace("'", "''") + "' ORDER BY RenlaTia_Lore.Id Desc";
            string data = Web.Lib.ToJson(Lib.GetTable(sql));
            return "{\"data\":" + data + ",\"error\":\"\"}";
        }
    }
}
