/*
 * Manages the nodes of an affair-kind flow: a kind dropdown drives a grid of nodes, a FormView for
 * adding or editing one node, and a separate form panel. Page_Load binds the kind list once, and
 * each bind of that list rebinds the new-node and set-form link buttons. The insert and update
 * handlers fill missing flag values with "False" and read the Target list box from the raw posted
 * form. Inserts also derive Code and ParentId from the selected kind. The image handler prepares
 * the binary image parameters before the data source command runs. After an insert or delete the
 * kind list is rebuilt and keeps its selection.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace RenlaTia.App.OA.Affair.Adm
{
    public partial class Flow : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Bound only on the first request; its DataBound handler then binds the two link
            // buttons.
            if (!IsPostBack) ddlKind.DataBind();
        }

        protected void ddlKind_DataBound(object sender, EventArgs e)
        {
            // Runs after every bind of ddlKind, including the one in RebindKind, so both link
            // buttons are rebound whenever the kind list is.
            lbtNewNode.DataBind();
            lbtSetForm.DataBind();
        }

        /// <summary>
        /// Selects the item equal to the Target field of the FormView record holding this list box,
        /// so the list box's naming container must be a FormView and the value must exist among its
        /// items.
        /// </summary>
        public void lbxTarget_DataBound(object sender, EventArgs e)
        {
            ((ListBox)sender).SelectedValue = DataBinder.Eval(((FormView)((ListBox)sender).NamingContainer).DataItem, "Target").ToString();
        }

        protected void SqlDataSource1_Selected(object sender, SqlDataSourceStatusEventArgs e)
        {
            // For a select, AffectedRows is the number of rows returned, which is shown as the
            // total.
            lblTotal.Text = e.AffectedRows.ToString();
        }

        protected void FormView0_ItemInserting(object sender, FormViewInsertEventArgs e)
        {
            // A null flag is stored as the string "False", so none of these three fields reaches
            // the insert as null.
            if (e.Values["RuleModify"] == null) e.Values["RuleModify"] = "False";
            if (e.Values["RuleModifyText"] == null) e.Values["RuleModifyText"] = "False";
            if (e.Values["Censor"] == null) e.Values["Censor"] = "False";
            // Read from the posted form by UniqueID rather than from the bound values; if several
            // items are selected, the form value arrives comma-joined.
            e.Values["Target"] = Request.Form[FormView0.FindControl("lbxTarget").UniqueID];
            e.Values["Code"] = RenlaTia.Lib.NewCode("RenlaTia_AffairKind", ddlKind.SelectedValue);
            // Takes the Id of the kind whose Code is the selected value; Rows[0] needs at least
            // one matching row, or this line throws instead of inserting.
            e.Values["ParentId"] = Web.Lib.GetTable("SELECT Id FROM RenlaTia_AffairKind WHERE Code = @p0", ddlKind.SelectedValue).Rows[0][0];
        }

        protected void SqlDataSource0_ImageData(object sender, SqlDataSourceCommandEventArgs e)
        {
            // Adds @Image only when the command lacks it, as an unlimited-size binary parameter
            // (-1) holding DBNull, so the assignments below always find it.
            if (!e.Command.Parameters.Contains("@Image"))
            {
                System.Data.Common.DbParameter image = e.Command.CreateParameter();
                image.ParameterName = "@Image";
                image.DbType = DbType.Binary;
                image.Size = -1;
                image.Value = DBNull.Value;
                e.Command.Parameters.Add(image);
            }

            if (((FileUpload)FormView0.FindControl("fupImage")).HasFile)
            {
                string contentType = ((FileUpload)FormView0.FindControl("fupImage")).PostedFile.ContentType;
                // A content type not starting with "image" cancels the command and, if lblImage
                // exists, marks the label bold and red with a tooltip.
                if (!contentType.StartsWith("image"))
                {
                    if (FormView0.FindControl("lblImage") != null)
                    {
                        ((Label)FormView0.FindControl("lblImage")).Font.Bold = true;
                        ((Label)FormView0.FindControl("lblImage")).ForeColor = System.Drawing.Color.Red;
                        ((Label)FormView0.FindControl("lblImage")).ToolTip = "*上传的图片格式不正确";
                    }
                    e.Cancel = true;
                }
                else
                {
                    System.IO.Stream stream = ((FileUpload)FormView0.FindControl("fupImage")).PostedFile.InputStream;

                    System.IO.BinaryReader reader =
                        new System.IO.BinaryReader(stream);

                    // Reads the whole upload, using the stream's length, into @Image and stores
                    // its content type in @ImageType.
                    e.Command.Parameters["@Image"].Value =
                        reader.ReadBytes((int)stream.Length);
                    e.Command.Parameters["@ImageType"].Value = contentType;
                }
            }
            else
            {
                // With no new file, a checked cbxImageEmpty sets ImageType to an empty string and
                // an unchecked one sets it to DBNull.
                if (((CheckBox)FormView0.FindControl("cbxImageEmpty")).Checked == true)
                {
                    e.Command.Parameters["@ImageType"].Value = string.Empty;
                }
                else
                {
                    e.Command.Parameters["@ImageType"].Value = DBNull.Value;
                }
            }
        }

        protected void FormView0_ItemUpdating(object sender, FormViewUpdateEventArgs e)
        {
            if (e.NewValues["RuleModify"] == null) e.NewValues["RuleModify"] = "False";
            if (e.NewValues["RuleModifyText"] == null) e.NewValues["RuleModifyText"] = "False";
            if (e.NewValues["Censor"] == null) e.NewValues["Censor"] = "False";
            // Applies the same defaults and the same raw Target read as the insert, but Code and
            // ParentId are left unchanged.
            e.NewValues["Target"] = Request.Form[FormView0.FindControl("lbxTarget").UniqueID];
        }

        protected void FormView0_ItemInserted(object sender, FormViewInsertedEventArgs e)
        {
            GridView1.DataBind();
            // Rebuilds the kind list so that the new node appears in it.
            RebindKind();
        }

        // ddlKind appends its bound items: the list is emptied before it is bound again, and keeps its flow.
        void RebindKind()
        {
            // The selection is saved first because clearing the items loses it; it is restored
            // only if the same value is bound again.
            string kind = ddlKind.SelectedValue;
            ddlKind.Items.Clear();
            ddlKind.DataBind();
            if (ddlKind.Items.FindByValue(kind) != null) ddlKind.SelectedValue = kind;
        }

        protected void FormView0_ItemUpdated(object sender, FormViewUpdatedEventArgs e)
        {
            GridView1.DataBind();
        }

        /// <summary>
        /// 删除单个事务节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void FormView0_ItemDeleted(object sender, FormViewDeletedEventArgs e)
        {
            RebindKind();
        }

        protected void lbtNewNode_Command(object sender, CommandEventArgs e)
        {
            // Binds in insert mode so the empty insert template renders, then shows the form.
            FormView0.ChangeMode(FormViewMode.Insert);
            FormView0.DataBind();
            FormView0.Visible = true;
        }

        protected void lbtEdit_Command(object sender, CommandEventArgs e)
        {
            // The clicked row's code becomes the default of the select parameter, which the data
            // source uses to load the record for editing.
            SqlDataSource0.SelectParameters["Code"].DefaultValue = e.CommandArgument.ToString();
            FormView0.ChangeMode(FormViewMode.Edit);
            FormView0.Visible = true;
        }

        protected void cbxCensor_Init(object sender, EventArgs e)
        {
        }

        protected void Readonly_Init(object sender, EventArgs e)
        {
            // The text box is made read-only unless its grandparent's type name is exactly
            // "FormView"; a subclass has another name and is made read-only too.
            if (((Control)sender).Parent.Parent.GetType().Name != "FormView")
                ((TextBox)sender).ReadOnly = true;

        }

        protected void lbtSetForm_Command(object sender, CommandEventArgs e)
        {
            // Loads the form for the selected kind's code and shows the panel.
            sdsForm.SelectParameters["Code"].DefaultValue = ddlKind.SelectedValue;
            fmvForm.Visible = true;
        }
    }
}
