/*
 * Renders one mail record as a read-only page with reply, forward, archive, delete and quick-reply
 * controls. A SqlDataSource selects the row whose Id equals the "id" query-string value, and only
 * if its Censor column is 1. A FormView binds that row into an item template whose data-binding
 * handlers fill labels with Eval. The quick-reply update appends text to Comment, adjusts
 * RuleRead, stamps RevertTime and adds one to RevertAmount. FrameworkInitialize builds the whole
 * control tree on each request, and the static string resource and file dependencies are loaded by
 * the first constructor call and shared by every later instance.
 */
namespace ASP {
    using System;
    using System.Collections.Specialized;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.Profile;
    using System.Drawing;
    using System.Net.NetworkInformation;
    using System.Data.SqlClient;
    using RenlaTia.BLL;
    using RenlaTia.Framework;
    using RenlaTia.Function;

    /// <summary>
    /// Inherits SqlDataSource1, FormView1, form1 and every click, init and data-bound handler wired
    /// below from the View base class, because none of them is declared in this class;
    /// IRequiresSessionState gives the request read-write session access.
    /// </summary>
    public class app_oa_mail_view_aspx : RenlaTia.App.OA.Mail.View, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {

        /// <summary>
        /// Becomes true once the first constructor has filled the two static fields below, so later
        /// instances reuse them instead of reading the resource and building the dependency list
        /// again.
        /// </summary>
        private static bool __initialized;

        /// <summary>
        /// Holds the page's string resource block; after SetStringResourcePointer, each
        /// CreateResourceBasedLiteralControl call copies a slice of it by offset and length into a
        /// literal.
        /// </summary>
        private static object __stringResource;

        /// <summary>
        /// Wrapped dependency list for View.aspx, attached to every instance so that a change to
        /// that file invalidates the compiled page.
        /// </summary>
        private static object __fileDependencies;

        [System.Diagnostics.DebuggerNonUserCode()]
        public app_oa_mail_view_aspx() {
            string[] dependencies;
            // Set on every construction, outside the one-time check, because each page instance
            // needs its own virtual path for resolving "~" URLs such as the button images.
            this.AppRelativeVirtualPath = "~/App/OA/Mail/View.aspx";
            // Only the first construction runs this block; every later instance skips it and reads
            // the static values as they are.
            if ((app_oa_mail_view_aspx.__initialized == false)) {
                app_oa_mail_view_aspx.__stringResource = this.ReadStringResource();
                dependencies = new string[1];
                dependencies[0] = "~/App/OA/Mail/View.aspx";
                app_oa_mail_view_aspx.__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                app_oa_mail_view_aspx.__initialized = true;
            }
        }

        /// <summary>
        /// Casts the request's profile to DefaultProfile, so any other profile type fails the cast
        /// when this property is read.
        /// </summary>
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }

        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlTitle __BuildControl__control3() {
            System.Web.UI.HtmlControls.HtmlTitle @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlTitle();
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlLink __BuildControl__control4() {
            System.Web.UI.HtmlControls.HtmlLink @__ctrl;
            @__ctrl = new System.Web.UI.HtmlControls.HtmlLink();
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("rel", "stylesheet");
            ((System.Web.UI.IAttributeAccessor)(@__ctrl)).SetAttribute("type", "text/css");
            // Relative to /App/OA/Mail/, three "../" steps reach the site root, so the stylesheet
            // resolves to /content/renlatia.min.css.
            @__ctrl.Href = "../../../content/renlatia.min.css";
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.HtmlControls.HtmlHead __BuildControl__control2() {
            System.Web.UI.HtmlControls.HtmlHead @__ctrl;
            // Builds the head element; the title, the stylesheet link and then the resource
            // literal are appended in that order, and that order is the order they are rendered.
            @__ctrl = new System.Web.UI.HtmlControls.HtmlHead("head");
            System.Web.UI.HtmlControls.HtmlTitle __ctrl3;
            __ctrl3 = this.__BuildControl__control3();
            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            __parser.AddParsedSubObject(__ctrl3);
            System.Web.UI.HtmlControls.HtmlLink __ctrl4;
            __ctrl4 = this.__BuildControl__control4();
            __parser.AddParsedSubObject(__ctrl4);
            // Copies 1611 characters starting at offset 142020 of the string resource; the false
            // flag marks the slice as not ASCII-only.
            __parser.AddParsedSubObject(this.CreateResourceBasedLiteralControl(142020, 1611, false));
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Parameter __BuildControl__control6() {
            System.Web.UI.WebControls.Parameter @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Parameter();
            // Update parameter with no default or source set here, so it carries whatever value is
            // assigned to it before the update runs; the SQL appends it to the existing Comment.
            @__ctrl.Name = "Comment";
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.Parameter __BuildControl__control7() {
            System.Web.UI.WebControls.Parameter @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.Parameter();
            // Update parameter compared with '1' in the SQL: when it equals '1', RuleRead is
            // cleared to an empty string; any other value removes only the sender's entry.
            @__ctrl.Name = "Alarm";
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.QueryStringParameter __BuildControl__control8() {
            System.Web.UI.WebControls.QueryStringParameter @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.QueryStringParameter();
            // The name follows OldValuesParameterFormatString "original_{0}" applied to the Id
            // key, and it feeds WHERE [Id] = @original_Id; the value is read from the "id"
            // query-string field and converted to Int32.
            @__ctrl.Name = "original_Id";
            @__ctrl.QueryStringField = "id";
            @__ctrl.Type = System.TypeCode.Int32;
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control5(System.Web.UI.WebControls.ParameterCollection @__ctrl) {
            System.Web.UI.WebControls.Parameter __ctrl6;
            __ctrl6 = this.__BuildControl__control6();
            @__ctrl.Add(__ctrl6);
            System.Web.UI.WebControls.Parameter __ctrl7;
            __ctrl7 = this.__BuildControl__control7();
            @__ctrl.Add(__ctrl7);
            System.Web.UI.WebControls.QueryStringParameter __ctrl8;
            __ctrl8 = this.__BuildControl__control8();
            @__ctrl.Add(__ctrl8);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private System.Web.UI.WebControls.QueryStringParameter __BuildControl__control10() {
            System.Web.UI.WebControls.QueryStringParameter @__ctrl;
            @__ctrl = new System.Web.UI.WebControls.QueryStringParameter();
            // Select parameter bound to the same "id" query-string field as the update key, so
            // reading and replying always target the same row; when the field is missing the value
            // is null and no row matches.
            @__ctrl.Name = "Id";
            @__ctrl.QueryStringField = "id";
            @__ctrl.Type = System.TypeCode.Int32;
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control9(System.Web.UI.WebControls.ParameterCollection @__ctrl) {
            System.Web.UI.WebControls.QueryStringParameter __ctrl10;
            __ctrl10 = this.__BuildControl__control10();
            @__ctrl.Add(__ctrl10);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.SqlDataSource __BuildControlSqlDataSource1() {
            global::System.Web.UI.WebControls.SqlDataSource @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.SqlDataSource();
            this.SqlDataSource1 = @__ctrl;
            @__ctrl.ID = "SqlDataSource1";
            @__ctrl.OldValuesParameterFormatString = "original_{0}";
            // Returns one mail by Id, including ten file name and size pairs, but only if Censor
            // is 1; any other Censor value leaves the FormView with no row.
            @__ctrl.SelectCommand = "SELECT Id, Kind, Priority, Subject, Body, BodySize, Comment, Url, Recipients,R" +
                "ecipientsText, Addresser, AddresserText, SendTime, RevertAmount, File0Name, Fil" +
                "e0Size, File1Name, File1Size, File2Name, File2Size, File3Name, File3Size, File4" +
                "Name, File4Size, File5Name, File5Size, File6Name, File6Size, File7Name, File7Siz" +
                "e, File8Name, File8Size, File9Name, File9Size FROM RenlaTia_Mail WHERE (Id = @Id) " +
                "AND (Censor = 1)";
            // IsNull treats a missing Comment as empty before appending; with Alarm not '1',
            // REPLACE removes ',' plus the sender, so RuleRead ",a,b" with Addresser "a" becomes
            // ",b"; RevertAmount goes from null or n to 1 or n+1.
            @__ctrl.UpdateCommand = "UPDATE [RenlaTia_Mail] SET [Comment] = IsNull([Comment],\'\') + @Comment, RuleRead =" +
                " (CASE WHEN @Alarm = \'1\' THEN \'\' ELSE REPLACE(RuleRead,\',\' + Addresser,\'\') END), RevertTi" +
                "me = getdate(), RevertAmount = ISNULL(RevertAmount,0) + 1 WHERE [Id] = @origina" +
                "l_Id";
            // Update parameters are filled before select parameters; both must be in place before
            // the control is data-bound.
            this.__BuildControl__control5(@__ctrl.UpdateParameters);
            this.__BuildControl__control9(@__ctrl.SelectParameters);
            // Reads the "ConnRenlaTia" entry from the connection strings configuration section
            // each time the control is built.
            @__ctrl.ConnectionString = ((string)(System.Convert.ChangeType(System.Web.Compilation.ConnectionStringsExpressionBuilder.GetConnectionString("ConnRenlaTia"), typeof(string), null)));
            // Removing the handler before adding it keeps exactly one Init subscription on this
            // control.
            @__ctrl.Init -= new global::System.EventHandler(this.SqlDataSource1_Init);
            @__ctrl.Init += new global::System.EventHandler(this.SqlDataSource1_Init);
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control11(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.Label __BuildControl__control13() {
            global::System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.Label();
            // Binding the control to this page lets Eval and the event handler names resolve
            // against the page.
            @__ctrl.TemplateControl = this;
            // Applies any skin for the Page's theme before other properties are set, so the
            // explicit settings below take precedence over the skin.
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "SubjectLabel";
            @__ctrl.Font.Bold = true;
            @__ctrl.Font.Size = FontUnit.Large;
            // Data binding fills the subject text only when the FormView binds; the label has no
            // design-time text.
            @__ctrl.DataBinding += new global::System.EventHandler(this.__DataBinding__control13);
            return @__ctrl;
        }

        /// <summary>
        /// Fills the subject label from the current row; the text is set only when the page has a
        /// current data item, otherwise it keeps its previous value.
        /// </summary>
        public void __DataBinding__control13(object sender, System.EventArgs e) {
            global::System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = ((global::System.Web.UI.WebControls.Label)(sender));
            global::System.Web.UI.WebControls.FormView Container;
            // The binding container is cast to FormView but not used afterwards; the cast throws
            // if the label is ever placed outside a FormView.
            Container = ((global::System.Web.UI.WebControls.FormView)(@__ctrl.BindingContainer));
            if ((this.Page.GetDataItem() != null)) {
                @__ctrl.Text = ((string)(System.Convert.ChangeType(this.Eval("Subject"), typeof(string))));
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.Literal __BuildControl__control14() {
            global::System.Web.UI.WebControls.Literal @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.Literal();
            @__ctrl.TemplateControl = this;
            // A Literal writes its Text into the response as it is, so any HTML stored in Body
            // renders as markup rather than as visible text.
            @__ctrl.ID = "ltlBody";
            @__ctrl.DataBinding += new global::System.EventHandler(this.__DataBinding__control14);
            return @__ctrl;
        }

        /// <summary>
        /// Copies the row's Body field into the literal, guarded by the same current-data-item
        /// check as the subject.
        /// </summary>
        public void __DataBinding__control14(object sender, System.EventArgs e) {
            global::System.Web.UI.WebControls.Literal @__ctrl;
            @__ctrl = ((global::System.Web.UI.WebControls.Literal)(sender));
            global::System.Web.UI.WebControls.FormView Container;
            Container = ((global::System.Web.UI.WebControls.FormView)(@__ctrl.BindingContainer));
            if ((this.Page.GetDataItem() != null)) {
                @__ctrl.Text = ((string)(System.Convert.ChangeType(this.Eval("Body"), typeof(string))));
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.ImageButton __BuildControl__control15() {
            global::System.Web.UI.WebControls.ImageButton @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.ImageButton();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "RevertMail";
            // The "~" path is resolved against AppRelativeVirtualPath set in the constructor.
            @__ctrl.ImageUrl = "~/Content/Images/renlatia/iconMailRevert.png";
            @__ctrl.ToolTip = "回复邮件";
            // Unlike the forward, archive and delete buttons, this one has no server click
            // handler; its behaviour comes entirely from the client script set while data binding.
            @__ctrl.DataBinding += new global::System.EventHandler(this.__DataBinding__control15);
            return @__ctrl;
        }

        /// <summary>
        /// Builds the reply button's client script from the current row; there is no data-item
        /// check here, so it always runs when the FormView binds.
        /// </summary>
        public void __DataBinding__control15(object sender, System.EventArgs e) {
            global::System.Web.UI.WebControls.ImageButton @__ctrl;
            @__ctrl = ((global::System.Web.UI.WebControls.ImageButton)(sender));
            global::System.Web.UI.WebControls.FormView Container;
            Container = ((global::System.Web.UI.WebControls.FormView)(@__ctrl.BindingContainer));
            // The script opens a parent tab keyed 'MailRevert' plus Id (Id 42 gives
            // 'MailRevert42'), titled with the JavaScript-encoded subject, pointing at Post.aspx
            // with URL-encoded recipients, recipientstext and subject; the trailing "return
            // false;" cancels the postback.
            @__ctrl.OnClientClick = ((string)(System.Convert.ChangeType(((("parent.addTab(\'MailRevert" + this.Eval("Id")) 
                            + (("\',\'回复邮件：" + System.Web.HttpUtility.JavaScriptStringEncode(System.Convert.ToString(this.Eval("Subject")))) 
                            + ("\',\'OA/Mail/Post.aspx?recipients=" + Server.UrlEncode(((string)(this.Eval("Addresser"))))))) 
                        + (("&recipientstext=" + Server.UrlEncode(((string)(this.Eval("AddresserText"))))) 
                            + ("&subject=" + (Server.UrlEncode(((string)(this.Eval("Subject")))) + "\',\'\');return false;")))), typeof(string))));
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.ImageButton __BuildControl__control16() {
            global::System.Web.UI.WebControls.ImageButton @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.ImageButton();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "TransmitMail";
            @__ctrl.ImageUrl = "~/Content/Images/renlatia/iconMailTransmit.png";
            @__ctrl.ToolTip = "转发邮件";
            // Forward button posting back to TransmitMail_Click; the -= before += leaves a single
            // subscription.
            @__ctrl.Click -= new global::System.Web.UI.ImageClickEventHandler(this.TransmitMail_Click);
            @__ctrl.Click += new global::System.Web.UI.ImageClickEventHandler(this.TransmitMail_Click);
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.ImageButton __BuildControl__control17() {
            global::System.Web.UI.WebControls.ImageButton @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.ImageButton();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "SaveMail";
            @__ctrl.ImageUrl = "~/Content/Images/renlatia/iconMailSave.png";
            @__ctrl.ToolTip = "邮件归档";
            // Archive button posting back to SaveMail_Click.
            @__ctrl.Click -= new global::System.Web.UI.ImageClickEventHandler(this.SaveMail_Click);
            @__ctrl.Click += new global::System.Web.UI.ImageClickEventHandler(this.SaveMail_Click);
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.ImageButton __BuildControl__control18() {
            global::System.Web.UI.WebControls.ImageButton @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.ImageButton();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "DeleteMail";
            @__ctrl.ImageUrl = "~/Content/Images/renlatia/iconMailDelete.png";
            @__ctrl.ToolTip = "删除邮件";
            // Delete button posting back to DeleteMail_Click.
            @__ctrl.Click -= new global::System.Web.UI.ImageClickEventHandler(this.DeleteMail_Click);
            @__ctrl.Click += new global::System.Web.UI.ImageClickEventHandler(this.DeleteMail_Click);
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.Label __BuildControl__control19() {
            global::System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "SendTime";
            @__ctrl.DataBinding += new global::System.EventHandler(this.__DataBinding__control19);
            return @__ctrl;
        }

        /// <summary>
        /// Formats SendTime with the current culture: long date, the weekday name in parentheses,
        /// then short time, with no spaces between the parts.
        /// </summary>
        public void __DataBinding__control19(object sender, System.EventArgs e) {
            global::System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = ((global::System.Web.UI.WebControls.Label)(sender));
            global::System.Web.UI.WebControls.FormView Container;
            Container = ((global::System.Web.UI.WebControls.FormView)(@__ctrl.BindingContainer));
            // The culture comes from InitializeCulture, which runs at the start of
            // __BuildControlTree, so the date format follows the request culture.
            @__ctrl.Text = ((string)(System.Convert.ChangeType(this.Eval("SendTime", "{0:D}({0:dddd}){0:t}"), typeof(string))));
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.Label __BuildControl__control20() {
            global::System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "AddresserText";
            @__ctrl.DataBinding += new global::System.EventHandler(this.__DataBinding__control20);
            return @__ctrl;
        }

        /// <summary>
        /// Shows the sender's display text after a "发件人：" prefix, and puts the raw Addresser value
        /// in the tooltip.
        /// </summary>
        public void __DataBinding__control20(object sender, System.EventArgs e) {
            global::System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = ((global::System.Web.UI.WebControls.Label)(sender));
            global::System.Web.UI.WebControls.FormView Container;
            Container = ((global::System.Web.UI.WebControls.FormView)(@__ctrl.BindingContainer));
            @__ctrl.Text = ((string)(System.Convert.ChangeType(this.Eval("AddresserText", "发件人：{0}"), typeof(string))));
            @__ctrl.ToolTip = ((string)(System.Convert.ChangeType(this.Eval("Addresser"), typeof(string))));
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.Label __BuildControl__control21() {
            global::System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "RecipientText";
            @__ctrl.DataBinding += new global::System.EventHandler(this.__DataBinding__control21);
            return @__ctrl;
        }

        /// <summary>
        /// Shows the recipients' display text after a "收件人：" prefix, with the raw Recipients value
        /// in the tooltip.
        /// </summary>
        public void __DataBinding__control21(object sender, System.EventArgs e) {
            global::System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = ((global::System.Web.UI.WebControls.Label)(sender));
            global::System.Web.UI.WebControls.FormView Container;
            Container = ((global::System.Web.UI.WebControls.FormView)(@__ctrl.BindingContainer));
            @__ctrl.Text = ((string)(System.Convert.ChangeType(this.Eval("RecipientsText", "收件人：{0}"), typeof(string))));
            @__ctrl.ToolTip = ((string)(System.Convert.ChangeType(this.Eval("Recipients"), typeof(string))));
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.Label __BuildControl__control22() {
            global::System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "Label5";
            @__ctrl.Font.Bold = false;
            @__ctrl.ForeColor = System.Drawing.Color.Blue;
            // Static heading text; with the "共" literal, the count label and the "条" literal that
            // follow it, a RevertAmount of 3 reads "邮件回复信息共3条".
            @__ctrl.Text = "邮件回复信息";
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.Label __BuildControl__control23() {
            global::System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lblRevert";
            @__ctrl.ForeColor = System.Drawing.Color.Red;
            @__ctrl.DataBinding += new global::System.EventHandler(this.__DataBinding__control23);
            return @__ctrl;
        }

        /// <summary>
        /// Fills the reply count from RevertAmount, which the update command increases by one on
        /// each reply.
        /// </summary>
        public void __DataBinding__control23(object sender, System.EventArgs e) {
            global::System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = ((global::System.Web.UI.WebControls.Label)(sender));
            global::System.Web.UI.WebControls.FormView Container;
            Container = ((global::System.Web.UI.WebControls.FormView)(@__ctrl.BindingContainer));
            if ((this.Page.GetDataItem() != null)) {
                @__ctrl.Text = ((string)(System.Convert.ChangeType(this.Eval("RevertAmount"), typeof(string))));
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.Label __BuildControl__control24() {
            global::System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "lblComment";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(92, System.Web.UI.WebControls.UnitType.Percentage);
            @__ctrl.DataBinding += new global::System.EventHandler(this.__DataBinding__control24);
            return @__ctrl;
        }

        /// <summary>
        /// Shows the accumulated Comment column, the text that each quick reply appends to.
        /// </summary>
        public void __DataBinding__control24(object sender, System.EventArgs e) {
            global::System.Web.UI.WebControls.Label @__ctrl;
            @__ctrl = ((global::System.Web.UI.WebControls.Label)(sender));
            global::System.Web.UI.WebControls.FormView Container;
            Container = ((global::System.Web.UI.WebControls.FormView)(@__ctrl.BindingContainer));
            if ((this.Page.GetDataItem() != null)) {
                @__ctrl.Text = ((string)(System.Convert.ChangeType(this.Eval("Comment"), typeof(string))));
            }
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.TextBox __BuildControl__control25() {
            global::System.Web.UI.WebControls.TextBox @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "tbx_Comment";
            // Multi-line box sized by height and width; the quick-reply text is entered here.
            @__ctrl.Height = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.MaxLength = 200;
            @__ctrl.TextMode = System.Web.UI.WebControls.TextBoxMode.MultiLine;
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(97, System.Web.UI.WebControls.UnitType.Percentage);
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.Button __BuildControl__control26() {
            global::System.Web.UI.WebControls.Button @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.Button();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "SubmitButton";
            @__ctrl.Text = "快速回复";
            // Sharing the "insert" validation group with cvComment means clicking this button runs
            // that validator and no other.
            @__ctrl.ValidationGroup = "insert";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(160, System.Web.UI.WebControls.UnitType.Pixel);
            @__ctrl.Click -= new global::System.EventHandler(this.SubmitButton_Click);
            @__ctrl.Click += new global::System.EventHandler(this.SubmitButton_Click);
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.CustomValidator __BuildControl__control27() {
            global::System.Web.UI.WebControls.CustomValidator @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.CustomValidator();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            @__ctrl.ID = "cvComment";
            // Validation runs in the client function CheckLength, which is expected in the page
            // markup; no server validation handler is attached to this control here.
            @__ctrl.ClientValidationFunction = "CheckLength";
            @__ctrl.ControlToValidate = "tbx_Comment";
            @__ctrl.ErrorMessage = "快速回复内容不能空且小于500个字符";
            @__ctrl.ValidationGroup = "insert";
            // ValidateEmptyText makes the validator also run on an empty box, which a
            // CustomValidator skips by default.
            @__ctrl.ValidateEmptyText = true;
            // Display None renders no inline message, so ErrorMessage appears only where something
            // else collects the page's validation messages.
            @__ctrl.Display = System.Web.UI.WebControls.ValidatorDisplay.None;
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control12(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                <dl class=\"dl\">\r\n                    <dt class=\"pct80\">\r\n" +
                        "                        <ul class=\"ul\">\r\n                            <li cla" +
                        "ss=\"form_head aligncenter\">\r\n                                "));
            global::System.Web.UI.WebControls.Label __ctrl13;
            __ctrl13 = this.__BuildControl__control13();
            __parser.AddParsedSubObject(__ctrl13);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </li>\r\n                            <li cla" +
                        "ss=\"li\">\r\n                                "));
            global::System.Web.UI.WebControls.Literal __ctrl14;
            __ctrl14 = this.__BuildControl__control14();
            __parser.AddParsedSubObject(__ctrl14);
            // Copies 371 characters at offset 143631 of the string resource, flagged as
            // ASCII-only, between the body and the action buttons.
            __parser.AddParsedSubObject(this.CreateResourceBasedLiteralControl(143631, 371, true));
            global::System.Web.UI.WebControls.ImageButton __ctrl15;
            __ctrl15 = this.__BuildControl__control15();
            __parser.AddParsedSubObject(__ctrl15);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                    &nbsp;"));
            global::System.Web.UI.WebControls.ImageButton __ctrl16;
            __ctrl16 = this.__BuildControl__control16();
            __parser.AddParsedSubObject(__ctrl16);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                    &nbsp;"));
            global::System.Web.UI.WebControls.ImageButton __ctrl17;
            __ctrl17 = this.__BuildControl__control17();
            __parser.AddParsedSubObject(__ctrl17);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                    &nbsp;"));
            global::System.Web.UI.WebControls.ImageButton __ctrl18;
            __ctrl18 = this.__BuildControl__control18();
            __parser.AddParsedSubObject(__ctrl18);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </li>\r\n                            <li cla" +
                        "ss=\"li\">\r\n                                "));
            global::System.Web.UI.WebControls.Label __ctrl19;
            __ctrl19 = this.__BuildControl__control19();
            __parser.AddParsedSubObject(__ctrl19);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </li>\r\n                            <li cla" +
                        "ss=\"li\">\r\n                                "));
            global::System.Web.UI.WebControls.Label __ctrl20;
            __ctrl20 = this.__BuildControl__control20();
            __parser.AddParsedSubObject(__ctrl20);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </li>\r\n                            <li cla" +
                        "ss=\"li\">\r\n                                "));
            global::System.Web.UI.WebControls.Label __ctrl21;
            __ctrl21 = this.__BuildControl__control21();
            __parser.AddParsedSubObject(__ctrl21);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </li>\r\n                            <li cla" +
                        "ss=\"form_menu aligncenter\">\r\n                                "));
            global::System.Web.UI.WebControls.Label __ctrl22;
            __ctrl22 = this.__BuildControl__control22();
            __parser.AddParsedSubObject(__ctrl22);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("共"));
            global::System.Web.UI.WebControls.Label __ctrl23;
            __ctrl23 = this.__BuildControl__control23();
            __parser.AddParsedSubObject(__ctrl23);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("条\r\n                            </li>\r\n                            <li cla" +
                        "ss=\"li\">\r\n                                "));
            global::System.Web.UI.WebControls.Label __ctrl24;
            __ctrl24 = this.__BuildControl__control24();
            __parser.AddParsedSubObject(__ctrl24);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </li>\r\n                            <li cla" +
                        "ss=\"li aligncenter\">\r\n                                "));
            global::System.Web.UI.WebControls.TextBox __ctrl25;
            __ctrl25 = this.__BuildControl__control25();
            __parser.AddParsedSubObject(__ctrl25);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                "));
            global::System.Web.UI.WebControls.Button __ctrl26;
            __ctrl26 = this.__BuildControl__control26();
            __parser.AddParsedSubObject(__ctrl26);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                                "));
            global::System.Web.UI.WebControls.CustomValidator __ctrl27;
            __ctrl27 = this.__BuildControl__control27();
            __parser.AddParsedSubObject(__ctrl27);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n                            </li>\r\n                        </ul>" +
                        "\r\n                    </dt>\r\n                </dl>\r\n            "));
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public System.Collections.Specialized.IOrderedDictionary __ExtractValues__control12(System.Web.UI.Control @__container) {
            global::System.Web.UI.WebControls.Label SubjectLabel;
            SubjectLabel = ((global::System.Web.UI.WebControls.Label)(@__container.FindControl("SubjectLabel")));
            global::System.Web.UI.WebControls.Literal ltlBody;
            ltlBody = ((global::System.Web.UI.WebControls.Literal)(@__container.FindControl("ltlBody")));
            global::System.Web.UI.WebControls.Label lblRevert;
            lblRevert = ((global::System.Web.UI.WebControls.Label)(@__container.FindControl("lblRevert")));
            global::System.Web.UI.WebControls.Label lblComment;
            lblComment = ((global::System.Web.UI.WebControls.Label)(@__container.FindControl("lblComment")));
            System.Collections.Specialized.IOrderedDictionary values;
            // An ordered dictionary keeps the key order Subject, Body, RevertAmount, Comment as
            // added below.
            values = new OrderedDictionary();
            if ((SubjectLabel != null)) {
                values["Subject"] = SubjectLabel.Text;
            }
            if ((ltlBody != null)) {
                values["Body"] = ltlBody.Text;
            }
            if ((lblRevert != null)) {
                values["RevertAmount"] = lblRevert.Text;
            }
            if ((lblComment != null)) {
                // Comment is taken from the display label, not from the tbx_Comment box, so this
                // entry holds the text shown after the last bind.
                values["Comment"] = lblComment.Text;
            }
            return values;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControl__control28(System.Web.UI.Control @__ctrl) {
            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n            "));
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.WebControls.FormView __BuildControlFormView1() {
            global::System.Web.UI.WebControls.FormView @__ctrl;
            @__ctrl = new global::System.Web.UI.WebControls.FormView();
            this.FormView1 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this.Page);
            // Only the item template has a value extractor; the insert and edit templates are
            // built with null in that slot.
            @__ctrl.InsertItemTemplate = new global::System.Web.UI.CompiledBindableTemplateBuilder(new global::System.Web.UI.BuildTemplateMethod(this.__BuildControl__control11), null);
            @__ctrl.ItemTemplate = new global::System.Web.UI.CompiledBindableTemplateBuilder(new global::System.Web.UI.BuildTemplateMethod(this.__BuildControl__control12), new global::System.Web.UI.ExtractTemplateValuesMethod(this.__ExtractValues__control12));
            @__ctrl.EditItemTemplate = new global::System.Web.UI.CompiledBindableTemplateBuilder(new global::System.Web.UI.BuildTemplateMethod(this.__BuildControl__control28), null);
            @__ctrl.ID = "FormView1";
            // Id and Subject become the data keys, readable through FormView1.DataKey; with the
            // "original_{0}" format they are named original_Id and original_Subject when passed as
            // old values.
            @__ctrl.DataKeyNames = new string[] {
                    "Id",
                    "Subject"};
            // Links to the data source by its ID, which works because both controls sit in form1
            // and SqlDataSource1 is added before the FormView.
            @__ctrl.DataSourceID = "SqlDataSource1";
            @__ctrl.Width = new System.Web.UI.WebControls.Unit(100, System.Web.UI.WebControls.UnitType.Percentage);
            @__ctrl.DataBound -= new global::System.EventHandler(this.FormView1_DataBound);
            // FormView1_DataBound runs after each bind, once the template controls have been
            // filled.
            @__ctrl.DataBound += new global::System.EventHandler(this.FormView1_DataBound);
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private global::System.Web.UI.HtmlControls.HtmlForm __BuildControlform1() {
            global::System.Web.UI.HtmlControls.HtmlForm @__ctrl;
            @__ctrl = new global::System.Web.UI.HtmlControls.HtmlForm();
            this.form1 = @__ctrl;
            @__ctrl.ID = "form1";
            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        "));
            global::System.Web.UI.WebControls.SqlDataSource __ctrl1;
            __ctrl1 = this.__BuildControlSqlDataSource1();
            __parser.AddParsedSubObject(__ctrl1);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n        "));
            global::System.Web.UI.WebControls.FormView __ctrl2;
            __ctrl2 = this.__BuildControlFormView1();
            __parser.AddParsedSubObject(__ctrl2);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n    "));
            return @__ctrl;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        private void __BuildControlTree(app_oa_mail_view_aspx @__ctrl) {
            // Sets the thread culture before any control is built, so the culture-based formatting
            // in the data-binding handlers uses it.
            this.InitializeCulture();
            System.Web.UI.IParserAccessor __parser = ((System.Web.UI.IParserAccessor)(@__ctrl));
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n<!DOCTYPE html>\r\n\r\n<html>\r\n"));
            System.Web.UI.HtmlControls.HtmlHead __ctrl1;
            __ctrl1 = this.__BuildControl__control2();
            __parser.AddParsedSubObject(__ctrl1);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n<body>\r\n    "));
            System.Web.UI.HtmlControls.HtmlForm __ctrl2;
            __ctrl2 = this.__BuildControlform1();
            __parser.AddParsedSubObject(__ctrl2);
            __parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n</body>\r\n</html>\r\n"));
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            // Must precede __BuildControlTree, because CreateResourceBasedLiteralControl reads
            // from the block this pointer sets.
            base.SetStringResourcePointer(app_oa_mail_view_aspx.__stringResource, 0);
            this.__BuildControlTree(this);
            // Registers View.aspx as a dependency of this instance using the list shared through
            // the static field.
            this.AddWrappedFileDependencies(app_oa_mail_view_aspx.__fileDependencies);
            // Turns on request validation, so form, query-string and cookie values that look like
            // markup throw when they are read later in the request.
            this.Request.ValidateInput();
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public override int GetTypeHashCode() {
            return -953176203;
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}
