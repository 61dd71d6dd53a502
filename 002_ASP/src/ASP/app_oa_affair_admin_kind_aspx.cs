/*
 * Builds the control tree for an administration page over the workflow nodes stored in
 * RenlaTia_AffairKind, and the page is meant to run inside a parent window's frame. A process
 * dropdown and a keyword box feed SqlDataSource1, whose rows fill GridView1, and each row's edit
 * link hands its node Code to a base-class handler. SqlDataSource0 backs FormView0, a popup whose
 * edit and insert templates reuse the same control IDs, so the same extraction keys reach the
 * update and insert parameters. sdsForm backs the hidden fmvForm popup, which edits the form text
 * and numbering fields of the chosen process.
 */
#pragma warning disable 1591

namespace ASP {
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Globalization;
    using System.Web;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    
    
    /// <summary>
    /// Page class for Kind.aspx. It builds the workflow step list, the step edit/insert popup
    /// (FormView0) and the form-template popup (fmvForm). Event handlers such as lbtNew_Command and
    /// SqlDataSource0_ImageData are supplied by the base class RenlaTia.App.OA.Affair.Admin.Kind.
    /// </summary>
    public class app_oa_affair_admin_kind_aspx : RenlaTia.App.OA.Affair.Admin.Kind, System.Web.SessionState.IRequiresSessionState, System.Web.IHttpHandler {
        
        /// <summary>
        /// One-time setup flag for the page type. It is static, so the first constructed instance
        /// reads the string resource and file dependencies, and every later instance reuses what
        /// that first one stored.
        /// </summary>
        private static bool @__initialized;
        
        /// <summary>
        /// Holds the string resource block that is read once per type. FrameworkInitialize hands it
        /// to each instance before building controls. CreateResourceBasedLiteralControl and
        /// WriteUTF8ResourceString then read slices of it by offset and length.
        /// </summary>
        private static object @__stringResource;
        
        /// <summary>
        /// Wrapped dependency list for the markup file, computed once and added to every instance
        /// in FrameworkInitialize after the control tree is built.
        /// </summary>
        private static object @__fileDependencies;
        
        #line hidden
        
        /// <summary>
        /// Sets the app-relative path that the page reports for itself, then runs the shared static
        /// setup only while the flag is still false.
        /// </summary>
        public app_oa_affair_admin_kind_aspx() {
            this.AppRelativeVirtualPath = "~/App/OA/Affair/Admin/Kind.aspx";
            if ((global::ASP.app_oa_affair_admin_kind_aspx.@__initialized == false)) {
                string[] dependencies;
                // The resource is read before the flag flips, so any instance that later sees the
                // flag as true also finds the resource field filled.
                global::ASP.app_oa_affair_admin_kind_aspx.@__stringResource = this.ReadStringResource();
                dependencies = new string[] {
                        "~/App/OA/Affair/Admin/Kind.aspx"};
                // Only the page's own markup path is listed, so the wrapped dependency set covers
                // that single file.
                global::ASP.app_oa_affair_admin_kind_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                // Set last, after both static fields have been assigned in the code above.
                global::ASP.app_oa_affair_admin_kind_aspx.@__initialized = true;
            }
        }
        
        #line 1 "..\..\App\OA\Affair\Admin\Kind.aspx"
        /// <summary>
        /// Casts the request profile to DefaultProfile. If the configured profile object is of
        /// another type, the explicit cast throws InvalidCastException when this property is read.
        /// </summary>
        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        #line default
        #line hidden
        
        #line 1 "..\..\App\OA\Affair\Admin\Kind.aspx"
        /// <summary>
        /// Gives markup expressions direct access to the running HttpApplication of the current
        /// request.
        /// </summary>
        protected System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        
        #line default
        #line hidden
        
        /// <summary>
        /// Empty title element placed first in the head. Its index 0 is what the head's render
        /// delegate relies on.
        /// </summary>
        private HtmlTitle @__BuildControl__control3() {
            HtmlTitle @__ctrl = new HtmlTitle();
            return @__ctrl;
        }
        
        /// <summary>
        /// Stylesheet link at index 1 of the head. The page lives in ~/App/OA/Affair/Admin/, so
        /// four "../" steps climb Admin, Affair, OA and App, and the link resolves to
        /// ~/content/renlatia.min.css.
        /// </summary>
        private HtmlLink @__BuildControl__control4() {
            HtmlLink @__ctrl = new HtmlLink();
            ((IAttributeAccessor)(@__ctrl)).SetAttribute("rel", "stylesheet");
            ((IAttributeAccessor)(@__ctrl)).SetAttribute("type", "text/css");
            @__ctrl.Href = "../../../../content/renlatia.min.css";
            return @__ctrl;
        }
        
        /// <summary>
        /// Second stylesheet link, at index 2 of the head. It uses the same four-level climb to
        /// reach the site-root content folder.
        /// </summary>
        private HtmlLink @__BuildControl__control5() {
            HtmlLink @__ctrl = new HtmlLink();
            ((IAttributeAccessor)(@__ctrl)).SetAttribute("rel", "stylesheet");
            ((IAttributeAccessor)(@__ctrl)).SetAttribute("type", "text/css");
            @__ctrl.Href = "../../../../content/jquery.tooltip.css";
            return @__ctrl;
        }
        
        /// <summary>
        /// Adds the title and both links in a fixed order, then swaps default rendering for
        /// __Render__control2. That delegate addresses the children by index 0, 1 and 2, so adding,
        /// removing or reordering children here shifts what each index renders.
        /// </summary>
        private HtmlHead @__BuildControl__control2() {
            HtmlHead @__ctrl = new HtmlHead("head");
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(this.@__BuildControl__control3());
            @__parser.AddParsedSubObject(this.@__BuildControl__control4());
            @__parser.AddParsedSubObject(this.@__BuildControl__control5());
            @__ctrl.SetRenderMethodDelegate(new RenderMethod(this.@__Render__control2));
            return @__ctrl;
        }
        
        /// <summary>
        /// Renders the three head children by position, then writes two slices of the string
        /// resource with a computed fragment between them. The offsets and lengths must match the
        /// resource block that FrameworkInitialize registered.
        /// </summary>
        private void @__Render__control2(HtmlTextWriter @__w, Control parameterContainer) {
            parameterContainer.Controls[0].RenderControl(@__w);
            parameterContainer.Controls[1].RenderControl(@__w);
            parameterContainer.Controls[2].RenderControl(@__w);
            this.WriteUTF8ResourceString(@__w, 11550, 269, true);
            // Writes a query fragment only when the application-level "Upgrade" entry is present
            // and converts to true. For example, at 12:00:00.042 it writes "?042", so the text
            // changes from request to request. Otherwise it writes nothing. A non-boolean value
            // there makes Convert.ToBoolean throw during rendering.
            @__w.Write(((this.Application["Upgrade"] != null) && Convert.ToBoolean(this.Application["Upgrade"])) ? ("?" + DateTime.Now.ToString("fff")) : "");
            this.WriteUTF8ResourceString(@__w, 11819, 1124, true);
        }
        
        private ControlParameter @__BuildControl__control7() {
            ControlParameter @__ctrl = new ControlParameter();
            @__ctrl.ControlID = "ddlKind";
            @__ctrl.Name = "Kind";
            @__ctrl.PropertyName = "SelectedValue";
            return @__ctrl;
        }
        
        private ControlParameter @__BuildControl__control8() {
            ControlParameter @__ctrl = new ControlParameter();
            @__ctrl.ControlID = "tbxKeyword";
            @__ctrl.Name = "Name";
            @__ctrl.PropertyName = "Text";
            @__ctrl.ConvertEmptyStringToNull = false;
            return @__ctrl;
        }
        
        /// <summary>
        /// Fills SqlDataSource1's select parameters in the order Kind, then Name. Both are matched
        /// to the query by name.
        /// </summary>
        private void @__BuildControl__control6(ParameterCollection @__ctrl) {
            @__ctrl.Add(this.@__BuildControl__control7());
            @__ctrl.Add(this.@__BuildControl__control8());
        }
        
        /// <summary>
        /// Data source for the node grid. It reads rows whose Code starts with the selected process
        /// code and whose Name contains the keyword.
        /// </summary>
        private SqlDataSource @__BuildControlSqlDataSource1() {
            SqlDataSource @__ctrl = new SqlDataSource();
            this.SqlDataSource1 = @__ctrl;
            @__ctrl.ID = "SqlDataSource1";
            // The targetText column turns each row's comma-separated Target codes into names. For
            // Target "0102,0105", the text ",0102,0105," matches LIKE '%,0102,%' for code 0102,
            // and likewise for 0105. FOR XML PATH joins the matches as ",Review,Approve", and
            // STUFF removes the first comma. When nothing matches, ISNULL substitutes the "go to
            // next node" text. CONVERT(bit, ISNULL(..., 0)) turns null flags into false for the
            // checkbox columns.
            @__ctrl.SelectCommand = "SELECT Code, OrderNo, Name, RuleManageText, RuleWriteText, Priority, Target, CONVERT(bit,ISNULL(RuleModify,0)) AS RuleModify, CONVERT(bit,ISNULL(RuleModifyText,0)) AS RuleModifyText,Memo, targetText=ISNULL(STUFF((select ','+Name from RenlaTia_AffairKind where ',' + my.Target + ',' LIKE '%,' + code + ',%' for XML path('')),1,1,''),'*转到下一节点') FROM RenlaTia_AffairKind  my WHERE Code LIKE @Kind + '%' AND Name LIKE '%' + @Name + '%' ORDER BY OrderNo,Code";
            // Old values are exposed with the prefix "original_". This source defines no update or
            // delete command, however.
            @__ctrl.OldValuesParameterFormatString = "original_{0}";
            // With this set to false, the select still runs when a parameter such as Kind
            // evaluates to null, for example when ddlKind has no items yet.
            @__ctrl.CancelSelectOnNullParameter = false;
            this.@__BuildControl__control6(@__ctrl.SelectParameters);
            // Reads the "ConnRenlaTia" connection string from configuration. SqlDataSource0 and
            // sdsForm use the same name, so all three sources hit the same database.
            @__ctrl.ConnectionString = Convert.ToString(System.Web.Compilation.ConnectionStringsExpressionBuilder.GetConnectionString("ConnRenlaTia"), CultureInfo.CurrentCulture);
            // SqlDataSource1_Selected comes from the base class and runs after each select of the
            // grid rows.
            @__ctrl.Selected += this.SqlDataSource1_Selected;
            return @__ctrl;
        }
        
        /// <summary>
        /// Process picker. AutoPostBack posts on every change, which lets SqlDataSource1 re-read
        /// the Kind prefix. Because AppendDataBoundItems is true, each bind adds rows after the
        /// items already present instead of replacing them.
        /// </summary>
        private DropDownList @__BuildControlddlKind() {
            DropDownList @__ctrl = new DropDownList();
            this.ddlKind = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "ddlKind";
            @__ctrl.AutoPostBack = true;
            @__ctrl.DataTextField = "Name";
            @__ctrl.DataValueField = "Code";
            @__ctrl.AppendDataBoundItems = true;
            @__ctrl.CssClass = "border";
            // The data source is attached in the DataBinding event, so the query runs only when
            // the dropdown is actually data-bound.
            @__ctrl.DataBinding += this.@__DataBindingddlKind;
            return @__ctrl;
        }
        
        /// <summary>
        /// Supplies only top-level rows (ParentId = 0), ordered by OrderNo and then Code. Their
        /// Code values are the prefixes that the grid query, the target list and sdsForm all key
        /// on.
        /// </summary>
        public void @__DataBindingddlKind(object sender, EventArgs e) {
            DropDownList dataBindingExpressionBuilderTarget = ((DropDownList)(sender));
            dataBindingExpressionBuilderTarget.DataSource = RenlaTia.Lib.GetTable("SELECT Code,Name FROM RenlaTia_AffairKind WHERE ParentId = 0 ORDER BY OrderNo,Code");
        }
        
        /// <summary>
        /// Empty total label. Nothing in this file sets its text, so any count shown comes from
        /// base-class code.
        /// </summary>
        private Label @__BuildControllblTotal() {
            Label @__ctrl = new Label();
            this.lblTotal = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblTotal";
            return @__ctrl;
        }
        
        /// <summary>
        /// "New process" link. CausesValidation is false, so the required-name validator inside
        /// FormView0 cannot block this postback. The Command event goes to the base-class
        /// lbtNew_Command.
        /// </summary>
        private LinkButton @__BuildControllbtNew() {
            LinkButton @__ctrl = new LinkButton();
            this.lbtNew = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lbtNew";
            @__ctrl.CausesValidation = false;
            @__ctrl.ToolTip = "新建流程";
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new LiteralControl("新建流程"));
            @__ctrl.Command += this.lbtNew_Command;
            return @__ctrl;
        }
        
        /// <summary>
        /// "Set form" link, handled by the base-class lbtSetForm_Command. Its visibility is decided
        /// when the control is data-bound.
        /// </summary>
        private LinkButton @__BuildControllbtSetForm() {
            LinkButton @__ctrl = new LinkButton();
            this.lbtSetForm = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lbtSetForm";
            @__ctrl.CausesValidation = false;
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new LiteralControl("设置表单"));
            @__ctrl.DataBinding += this.@__DataBindinglbtSetForm;
            @__ctrl.Command += this.lbtSetForm_Command;
            return @__ctrl;
        }
        
        /// <summary>
        /// Shows the link only when a process is selected. The check runs during data binding, so
        /// visibility reflects the dropdown value at bind time and not later changes.
        /// </summary>
        public void @__DataBindinglbtSetForm(object sender, EventArgs e) {
            LinkButton dataBindingExpressionBuilderTarget = ((LinkButton)(sender));
            dataBindingExpressionBuilderTarget.Visible = (this.ddlKind.SelectedValue != "");
        }
        
        /// <summary>
        /// Caption for the keyword box. It carries no behavior.
        /// </summary>
        private Label @__BuildControllblKeyword() {
            Label @__ctrl = new Label();
            this.lblKeyword = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblKeyword";
            @__ctrl.Text = "节点名称：";
            @__ctrl.ToolTip = "查询条件：节点名称";
            return @__ctrl;
        }
        
        private TextBox @__BuildControltbxKeyword() {
            TextBox @__ctrl = new TextBox();
            this.tbxKeyword = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxKeyword";
            @__ctrl.CssClass = "border";
            return @__ctrl;
        }
        
        /// <summary>
        /// The search button has no server handler. Its postback lets the control parameters read
        /// the new keyword, and a changed parameter value causes GridView1 to bind again.
        /// </summary>
        private Button @__BuildControlbtnSearch() {
            Button @__ctrl = new Button();
            this.btnSearch = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnSearch";
            @__ctrl.Text = "搜索";
            return @__ctrl;
        }
        
        /// <summary>
        /// Alternating rows get grid_even. __BuildControl__control48 later assigns the same class
        /// to the same style.
        /// </summary>
        private void @__BuildControl__control9(TableItemStyle @__ctrl) {
            @__ctrl.CssClass = "grid_even";
        }
        
        /// <summary>
        /// Display label for OrderNo in the first grid column. ID "Label2" is the name that the
        /// matching extraction method looks up.
        /// </summary>
        private Label @__BuildControl__control13() {
            Label @__ctrl = new Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "Label2";
            @__ctrl.DataBinding += this.@__DataBinding__control13;
            return @__ctrl;
        }
        
        /// <summary>
        /// The null check skips the assignment when the current data item is null, so the label
        /// keeps its empty text in that case.
        /// </summary>
        public void @__DataBinding__control13(object sender, EventArgs e) {
            Label dataBindingExpressionBuilderTarget = ((Label)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("OrderNo"), CultureInfo.CurrentCulture);
            }
        }
        
        /// <summary>
        /// Item template body: whitespace literals around the label. The label is found by ID, so
        /// the literals do not affect extraction.
        /// </summary>
        private void @__BuildControl__control12(Control @__ctrl) {
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control13());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    "));
        }
        
        /// <summary>
        /// Two-way extraction for the template. When GridView1 asks for row values, it returns
        /// OrderNo taken from the label's displayed text. If the label is absent, the dictionary is
        /// simply empty.
        /// </summary>
        public IOrderedDictionary @__ExtractValues__control12(Control @__container) {
            Label Label2 = ((Label)(@__container.FindControl("Label2")));
            OrderedDictionary @__table = new OrderedDictionary();
            if ((Label2 != null)) {
                @__table["OrderNo"] = Label2.Text;
            }
            return @__table;
        }
        
        private void @__BuildControl__control14(TableItemStyle @__ctrl) {
            // Fixes the OrderNo column at 60 pixels.
            @__ctrl.Width = new Unit(60, UnitType.Pixel);
        }
        
        /// <summary>
        /// OrderNo column. The bindable template pairs the build method with the extraction method
        /// so that values can flow back out of the row. Sorting uses OrderNo.
        /// </summary>
        private TemplateField @__BuildControl__control11() {
            TemplateField @__ctrl = new TemplateField();
            @__ctrl.ItemTemplate = new CompiledBindableTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control12), new ExtractTemplateValuesMethod(this.@__ExtractValues__control12));
            @__ctrl.HeaderText = "执行序号";
            @__ctrl.SortExpression = "OrderNo";
            this.@__BuildControl__control14(@__ctrl.ItemStyle);
            return @__ctrl;
        }
        
        private void @__BuildControl__control16(TableItemStyle @__ctrl) {
            @__ctrl.Width = new Unit(60, UnitType.Pixel);
        }
        
        /// <summary>
        /// Plain bound column showing the node Code, 60 pixels wide, sortable by Code.
        /// </summary>
        private BoundField @__BuildControl__control15() {
            BoundField @__ctrl = new BoundField();
            @__ctrl.DataField = "Code";
            @__ctrl.HeaderText = "节点代码";
            @__ctrl.SortExpression = "Code";
            this.@__BuildControl__control16(@__ctrl.ItemStyle);
            return @__ctrl;
        }
        
        /// <summary>
        /// Name label inside the grid. The ID lblName also appears in fmvForm's template, but the
        /// two live in different naming containers.
        /// </summary>
        private Label @__BuildControl__control19() {
            Label @__ctrl = new Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblName";
            @__ctrl.DataBinding += this.@__DataBinding__control19;
            return @__ctrl;
        }
        
        public void @__DataBinding__control19(object sender, EventArgs e) {
            Label dataBindingExpressionBuilderTarget = ((Label)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("Name"), CultureInfo.CurrentCulture);
            }
        }
        
        private void @__BuildControl__control18(Control @__ctrl) {
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control19());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    "));
        }
        
        /// <summary>
        /// Returns the displayed Name under the key "Name" for two-way binding on the grid row.
        /// </summary>
        public IOrderedDictionary @__ExtractValues__control18(Control @__container) {
            Label lblName = ((Label)(@__container.FindControl("lblName")));
            OrderedDictionary @__table = new OrderedDictionary();
            if ((lblName != null)) {
                @__table["Name"] = lblName.Text;
            }
            return @__table;
        }
        
        private TemplateField @__BuildControl__control17() {
            TemplateField @__ctrl = new TemplateField();
            @__ctrl.ItemTemplate = new CompiledBindableTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control18), new ExtractTemplateValuesMethod(this.@__ExtractValues__control18));
            @__ctrl.HeaderText = "节点名称";
            @__ctrl.SortExpression = "Name";
            return @__ctrl;
        }
        
        /// <summary>
        /// Read-only, borderless text box filling 99% of the cell. It shows the RuleManageText
        /// column, the manager display text.
        /// </summary>
        private TextBox @__BuildControl__control22() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxRuleManageText";
            @__ctrl.CssClass = "noborder";
            @__ctrl.Width = new Unit(99, UnitType.Percentage);
            @__ctrl.ReadOnly = true;
            @__ctrl.DataBinding += this.@__DataBinding__control22;
            return @__ctrl;
        }
        
        public void @__DataBinding__control22(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("RuleManageText"), CultureInfo.CurrentCulture);
            }
        }
        
        private void @__BuildControl__control21(Control @__ctrl) {
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control22());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    "));
        }
        
        /// <summary>
        /// Collects RuleManageText back from the read-only box. The box cannot be edited in place,
        /// so it returns what was bound.
        /// </summary>
        public IOrderedDictionary @__ExtractValues__control21(Control @__container) {
            TextBox tbxRuleManageText = ((TextBox)(@__container.FindControl("tbxRuleManageText")));
            OrderedDictionary @__table = new OrderedDictionary();
            if ((tbxRuleManageText != null)) {
                @__table["RuleManageText"] = tbxRuleManageText.Text;
            }
            return @__table;
        }
        
        private void @__BuildControl__control23(TableItemStyle @__ctrl) {
            @__ctrl.Width = new Unit(60, UnitType.Pixel);
        }
        
        /// <summary>
        /// "Managers" column, 60 pixels, sorted by RuleManageText.
        /// </summary>
        private TemplateField @__BuildControl__control20() {
            TemplateField @__ctrl = new TemplateField();
            @__ctrl.ItemTemplate = new CompiledBindableTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control21), new ExtractTemplateValuesMethod(this.@__ExtractValues__control21));
            @__ctrl.HeaderText = "管理人员";
            @__ctrl.SortExpression = "RuleManageText";
            this.@__BuildControl__control23(@__ctrl.ItemStyle);
            return @__ctrl;
        }
        
        /// <summary>
        /// Read-only display of RuleWriteText, the handler display text, using the same styling as
        /// the manager column.
        /// </summary>
        private TextBox @__BuildControl__control26() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxRuleWriteText";
            @__ctrl.CssClass = "noborder";
            @__ctrl.Width = new Unit(99, UnitType.Percentage);
            @__ctrl.ReadOnly = true;
            @__ctrl.DataBinding += this.@__DataBinding__control26;
            return @__ctrl;
        }
        
        public void @__DataBinding__control26(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("RuleWriteText"), CultureInfo.CurrentCulture);
            }
        }
        
        private void @__BuildControl__control25(Control @__ctrl) {
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control26());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    "));
        }
        
        public IOrderedDictionary @__ExtractValues__control25(Control @__container) {
            TextBox tbxRuleWriteText = ((TextBox)(@__container.FindControl("tbxRuleWriteText")));
            OrderedDictionary @__table = new OrderedDictionary();
            if ((tbxRuleWriteText != null)) {
                @__table["RuleWriteText"] = tbxRuleWriteText.Text;
            }
            return @__table;
        }
        
        private void @__BuildControl__control27(TableItemStyle @__ctrl) {
            @__ctrl.Width = new Unit(100, UnitType.Pixel);
        }
        
        /// <summary>
        /// "Handlers" column at 100 pixels, sorted by RuleWriteText.
        /// </summary>
        private TemplateField @__BuildControl__control24() {
            TemplateField @__ctrl = new TemplateField();
            @__ctrl.ItemTemplate = new CompiledBindableTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control25), new ExtractTemplateValuesMethod(this.@__ExtractValues__control25));
            @__ctrl.HeaderText = "办理人员";
            @__ctrl.SortExpression = "RuleWriteText";
            this.@__BuildControl__control27(@__ctrl.ItemStyle);
            return @__ctrl;
        }
        
        /// <summary>
        /// Priority value "0", labelled as sequential execution.
        /// </summary>
        private ListItem @__BuildControl__control32() {
            ListItem @__ctrl = new ListItem();
            @__ctrl.Value = "0";
            @__ctrl.Text = "顺序执行";
            return @__ctrl;
        }
        
        /// <summary>
        /// Priority value "1", labelled as jump execution.
        /// </summary>
        private ListItem @__BuildControl__control33() {
            ListItem @__ctrl = new ListItem();
            @__ctrl.Value = "1";
            @__ctrl.Text = "跳转执行";
            return @__ctrl;
        }
        
        private void @__BuildControl__control31(ListItemCollection @__ctrl) {
            @__ctrl.Add(this.@__BuildControl__control32());
            @__ctrl.Add(this.@__BuildControl__control33());
        }
        
        /// <summary>
        /// Disabled single-row list box used as a read-only display of Priority. Its two static
        /// items are the only values that can be shown as selected.
        /// </summary>
        private ListBox @__BuildControl__control30() {
            ListBox @__ctrl = new ListBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lbxPriority";
            @__ctrl.CssClass = "border";
            @__ctrl.Enabled = false;
            @__ctrl.Rows = 1;
            this.@__BuildControl__control31(@__ctrl.Items);
            @__ctrl.DataBinding += this.@__DataBinding__control30;
            return @__ctrl;
        }
        
        /// <summary>
        /// Selects the item whose value equals the row's Priority converted to text. For example, a
        /// stored 1 selects the jump-execution item.
        /// </summary>
        public void @__DataBinding__control30(object sender, EventArgs e) {
            ListBox dataBindingExpressionBuilderTarget = ((ListBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.SelectedValue = Convert.ToString(this.Eval("Priority"), CultureInfo.CurrentCulture);
            }
        }
        
        private void @__BuildControl__control29(Control @__ctrl) {
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control30());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    "));
        }
        
        /// <summary>
        /// Returns the displayed Priority selection under the key "Priority".
        /// </summary>
        public IOrderedDictionary @__ExtractValues__control29(Control @__container) {
            ListBox lbxPriority = ((ListBox)(@__container.FindControl("lbxPriority")));
            OrderedDictionary @__table = new OrderedDictionary();
            if ((lbxPriority != null)) {
                @__table["Priority"] = lbxPriority.SelectedValue;
            }
            return @__table;
        }
        
        private void @__BuildControl__control34(TableItemStyle @__ctrl) {
            @__ctrl.Width = new Unit(70, UnitType.Pixel);
        }
        
        /// <summary>
        /// "Flow mode" column, 70 pixels, sorted by the numeric Priority.
        /// </summary>
        private TemplateField @__BuildControl__control28() {
            TemplateField @__ctrl = new TemplateField();
            @__ctrl.ItemTemplate = new CompiledBindableTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control29), new ExtractTemplateValuesMethod(this.@__ExtractValues__control29));
            @__ctrl.HeaderText = "流转方式";
            @__ctrl.SortExpression = "Priority";
            this.@__BuildControl__control34(@__ctrl.ItemStyle);
            return @__ctrl;
        }
        
        /// <summary>
        /// Label for the computed targetText column of SqlDataSource1.
        /// </summary>
        private Label @__BuildControl__control37() {
            Label @__ctrl = new Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblTargetText";
            @__ctrl.DataBinding += this.@__DataBinding__control37;
            return @__ctrl;
        }
        
        /// <summary>
        /// Shows the joined target-node names, or the next-node text when no target code matched.
        /// </summary>
        public void @__DataBinding__control37(object sender, EventArgs e) {
            Label dataBindingExpressionBuilderTarget = ((Label)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("targetText"), CultureInfo.CurrentCulture);
            }
        }
        
        private void @__BuildControl__control36(Control @__ctrl) {
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control37());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    "));
        }
        
        public IOrderedDictionary @__ExtractValues__control36(Control @__container) {
            Label lblTargetText = ((Label)(@__container.FindControl("lblTargetText")));
            OrderedDictionary @__table = new OrderedDictionary();
            if ((lblTargetText != null)) {
                @__table["targetText"] = lblTargetText.Text;
            }
            return @__table;
        }
        
        /// <summary>
        /// The column displays names but sorts by the raw Target codes. Rows therefore order by
        /// code text, not by the names shown.
        /// </summary>
        private TemplateField @__BuildControl__control35() {
            TemplateField @__ctrl = new TemplateField();
            @__ctrl.ItemTemplate = new CompiledBindableTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control36), new ExtractTemplateValuesMethod(this.@__ExtractValues__control36));
            @__ctrl.HeaderText = "转到的节点";
            @__ctrl.SortExpression = "Target";
            return @__ctrl;
        }
        
        private void @__BuildControl__control39(TableItemStyle @__ctrl) {
            @__ctrl.HorizontalAlign = HorizontalAlign.Center;
            @__ctrl.Width = new Unit(40, UnitType.Pixel);
        }
        
        /// <summary>
        /// Read-only checkbox column for RuleModify, labelled for attachments. It can bind because
        /// the select already turns null into a bit false.
        /// </summary>
        private CheckBoxField @__BuildControl__control38() {
            CheckBoxField @__ctrl = new CheckBoxField();
            @__ctrl.DataField = "RuleModify";
            @__ctrl.HeaderText = "传附件";
            @__ctrl.SortExpression = "RuleModify";
            this.@__BuildControl__control39(@__ctrl.ItemStyle);
            return @__ctrl;
        }
        
        /// <summary>
        /// Keeps the print column header in normal weight while the grid header style sets bold.
        /// </summary>
        private void @__BuildControl__control41(TableItemStyle @__ctrl) {
            @__ctrl.Font.Bold = false;
        }
        
        private void @__BuildControl__control42(TableItemStyle @__ctrl) {
            @__ctrl.HorizontalAlign = HorizontalAlign.Center;
            @__ctrl.Width = new Unit(30, UnitType.Pixel);
        }
        
        /// <summary>
        /// Checkbox column for RuleModifyText, labelled as print. It is centered and 30 pixels
        /// wide.
        /// </summary>
        private CheckBoxField @__BuildControl__control40() {
            CheckBoxField @__ctrl = new CheckBoxField();
            @__ctrl.DataField = "RuleModifyText";
            @__ctrl.HeaderText = "打印";
            @__ctrl.SortExpression = "RuleModifyText";
            this.@__BuildControl__control41(@__ctrl.HeaderStyle);
            this.@__BuildControl__control42(@__ctrl.ItemStyle);
            return @__ctrl;
        }
        
        /// <summary>
        /// Per-row edit link. CausesValidation is false so the popup validator cannot stop it, and
        /// the base-class lbtEdit_Command receives the row Code as its argument.
        /// </summary>
        private LinkButton @__BuildControl__control45() {
            LinkButton @__ctrl = new LinkButton();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lbtEdit";
            @__ctrl.CausesValidation = false;
            @__ctrl.Text = "修改";
            @__ctrl.DataBinding += this.@__DataBinding__control45;
            @__ctrl.Command += this.lbtEdit_Command;
            return @__ctrl;
        }
        
        /// <summary>
        /// Stores the row's Code in CommandArgument. This is how lbtEdit_Command learns which node
        /// was clicked.
        /// </summary>
        public void @__DataBinding__control45(object sender, EventArgs e) {
            LinkButton dataBindingExpressionBuilderTarget = ((LinkButton)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.CommandArgument = Convert.ToString(this.Eval("Code"), CultureInfo.CurrentCulture);
            }
        }
        
        private void @__BuildControl__control44(Control @__ctrl) {
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control45());
            @__parser.AddParsedSubObject(new LiteralControl("                     \r\n                    "));
        }
        
        /// <summary>
        /// Returns the Code from the link's argument under the key "Code".
        /// </summary>
        public IOrderedDictionary @__ExtractValues__control44(Control @__container) {
            LinkButton lbtEdit = ((LinkButton)(@__container.FindControl("lbtEdit")));
            OrderedDictionary @__table = new OrderedDictionary();
            if ((lbtEdit != null)) {
                @__table["Code"] = lbtEdit.CommandArgument;
            }
            return @__table;
        }
        
        private void @__BuildControl__control46(TableItemStyle @__ctrl) {
            @__ctrl.Font.Bold = false;
        }
        
        private void @__BuildControl__control47(TableItemStyle @__ctrl) {
            @__ctrl.HorizontalAlign = HorizontalAlign.Center;
            @__ctrl.Width = new Unit(30, UnitType.Pixel);
        }
        
        /// <summary>
        /// Edit-link column. ShowHeader is false, so its header text is never shown.
        /// </summary>
        private TemplateField @__BuildControl__control43() {
            TemplateField @__ctrl = new TemplateField();
            @__ctrl.ItemTemplate = new CompiledBindableTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control44), new ExtractTemplateValuesMethod(this.@__ExtractValues__control44));
            @__ctrl.HeaderText = "管理";
            @__ctrl.ShowHeader = false;
            this.@__BuildControl__control46(@__ctrl.HeaderStyle);
            this.@__BuildControl__control47(@__ctrl.ItemStyle);
            return @__ctrl;
        }
        
        /// <summary>
        /// Column order in the grid: order number, code, name, managers, handlers, flow mode,
        /// targets, attachment flag, print flag, edit link.
        /// </summary>
        private void @__BuildControl__control10(DataControlFieldCollection @__ctrl) {
            @__ctrl.Add(this.@__BuildControl__control11());
            @__ctrl.Add(this.@__BuildControl__control15());
            @__ctrl.Add(this.@__BuildControl__control17());
            @__ctrl.Add(this.@__BuildControl__control20());
            @__ctrl.Add(this.@__BuildControl__control24());
            @__ctrl.Add(this.@__BuildControl__control28());
            @__ctrl.Add(this.@__BuildControl__control35());
            @__ctrl.Add(this.@__BuildControl__control38());
            @__ctrl.Add(this.@__BuildControl__control40());
            @__ctrl.Add(this.@__BuildControl__control43());
        }
        
        private void @__BuildControl__control48(TableItemStyle @__ctrl) {
            @__ctrl.CssClass = "grid_even";
        }
        
        private void @__BuildControl__control49(TableItemStyle @__ctrl) {
            @__ctrl.CssClass = "grid_foot";
        }
        
        private void @__BuildControl__control50(TableItemStyle @__ctrl) {
            @__ctrl.CssClass = "grid_foot";
        }
        
        private void @__BuildControl__control51(TableItemStyle @__ctrl) {
            @__ctrl.CssClass = "grid_foot";
        }
        
        private void @__BuildControl__control52(TableItemStyle @__ctrl) {
            @__ctrl.Font.Bold = true;
            @__ctrl.CssClass = "grid_head";
        }
        
        private void @__BuildControl__control53(TableItemStyle @__ctrl) {
            @__ctrl.CssClass = "grid_body";
        }
        
        private void @__BuildControl__control54(TableItemStyle @__ctrl) {
            @__ctrl.CssClass = "grid_foot";
        }
        
        /// <summary>
        /// Node grid bound to SqlDataSource1 by ID, with columns defined explicitly rather than
        /// generated from the result set.
        /// </summary>
        private GridView @__BuildControlGridView1() {
            GridView @__ctrl = new GridView();
            this.GridView1 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "GridView1";
            @__ctrl.AutoGenerateColumns = false;
            @__ctrl.DataSourceID = "SqlDataSource1";
            @__ctrl.Width = new Unit(100, UnitType.Percentage);
            // Sets 20 rows per page.
            @__ctrl.PageSize = 20;
            // Sorting uses each column's SortExpression. With SqlDataSource1 in its default
            // DataSet mode, the sort is applied to the fetched rows and replaces the query's ORDER
            // BY for display.
            @__ctrl.AllowSorting = true;
            @__ctrl.CssClass = "grid";
            this.@__BuildControl__control9(@__ctrl.AlternatingRowStyle);
            this.@__BuildControl__control48(@__ctrl.AlternatingRowStyle);
            this.@__BuildControl__control10(@__ctrl.Columns);
            // The edit, empty-data, footer and selected rows all share the grid_foot class. The
            // header gets grid_head in bold and normal rows get grid_body.
            this.@__BuildControl__control49(@__ctrl.EditRowStyle);
            this.@__BuildControl__control50(@__ctrl.EmptyDataRowStyle);
            this.@__BuildControl__control51(@__ctrl.FooterStyle);
            this.@__BuildControl__control52(@__ctrl.HeaderStyle);
            this.@__BuildControl__control53(@__ctrl.RowStyle);
            this.@__BuildControl__control54(@__ctrl.SelectedRowStyle);
            return @__ctrl;
        }
        
        /// <summary>
        /// Delete key parameter. With OldValuesParameterFormatString "original_{0}" and
        /// DataKeyNames "Code", FormView0 supplies the node Code here.
        /// </summary>
        private Parameter @__BuildControl__control56() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "original_Code";
            return @__ctrl;
        }
        
        private void @__BuildControl__control55(ParameterCollection @__ctrl) {
            @__ctrl.Add(this.@__BuildControl__control56());
        }
        
        private Parameter @__BuildControl__control58() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "Name";
            @__ctrl.Type = TypeCode.String;
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control59() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "RuleManage";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control60() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "RuleManageText";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control61() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "RuleWrite";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control62() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "RuleWriteText";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control63() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "RuleModify";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control64() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "RuleModifyText";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control65() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "Target";
            return @__ctrl;
        }
        
        /// <summary>
        /// Update Priority is typed Int32 with default "0". If the incoming value is null, 0
        /// (sequential) is written.
        /// </summary>
        private Parameter @__BuildControl__control66() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "Priority";
            @__ctrl.Type = TypeCode.Int32;
            @__ctrl.DefaultValue = "0";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control67() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "Url";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control68() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "OrderNo";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control69() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "Censor";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control70() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "Comment";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control71() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.ConvertEmptyStringToNull = false;
            @__ctrl.Name = "ImageType";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control72() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "original_Code";
            return @__ctrl;
        }
        
        /// <summary>
        /// Update parameters. Names match the keys returned by __ExtractValues__control92 (Name,
        /// RuleWrite, Priority and so on), and original_Code comes from the FormView key. Values
        /// not returned by the template, such as Target, stay unset unless the wired ItemUpdating
        /// or Updating handlers add them.
        /// </summary>
        private void @__BuildControl__control57(ParameterCollection @__ctrl) {
            @__ctrl.Add(this.@__BuildControl__control58());
            @__ctrl.Add(this.@__BuildControl__control59());
            @__ctrl.Add(this.@__BuildControl__control60());
            @__ctrl.Add(this.@__BuildControl__control61());
            @__ctrl.Add(this.@__BuildControl__control62());
            @__ctrl.Add(this.@__BuildControl__control63());
            @__ctrl.Add(this.@__BuildControl__control64());
            @__ctrl.Add(this.@__BuildControl__control65());
            @__ctrl.Add(this.@__BuildControl__control66());
            @__ctrl.Add(this.@__BuildControl__control67());
            @__ctrl.Add(this.@__BuildControl__control68());
            @__ctrl.Add(this.@__BuildControl__control69());
            @__ctrl.Add(this.@__BuildControl__control70());
            @__ctrl.Add(this.@__BuildControl__control71());
            @__ctrl.Add(this.@__BuildControl__control72());
        }
        
        /// <summary>
        /// Insert ParentId, typed Int32. The template does not extract it, so its value has to be
        /// put on the parameter before the insert runs.
        /// </summary>
        private Parameter @__BuildControl__control74() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "ParentId";
            @__ctrl.Type = TypeCode.Int32;
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control75() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "Code";
            @__ctrl.Type = TypeCode.String;
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control76() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "Name";
            @__ctrl.Type = TypeCode.String;
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control77() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "RuleManage";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control78() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "RuleManageText";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control79() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "RuleWrite";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control80() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "RuleWriteText";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control81() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "RuleModify";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control82() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "RuleModifyText";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control83() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "Target";
            return @__ctrl;
        }
        
        /// <summary>
        /// Insert Priority is typed Int32 with an empty default, unlike the update parameter's "0".
        /// </summary>
        private Parameter @__BuildControl__control84() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "Priority";
            @__ctrl.Type = TypeCode.Int32;
            @__ctrl.DefaultValue = "";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control85() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "Url";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control86() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "OrderNo";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control87() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "Censor";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control88() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "Comment";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control89() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "ImageType";
            return @__ctrl;
        }
        
        /// <summary>
        /// Insert parameters: the update fields plus ParentId and Code. There is no original_Code,
        /// since a new row has no prior key.
        /// </summary>
        private void @__BuildControl__control73(ParameterCollection @__ctrl) {
            @__ctrl.Add(this.@__BuildControl__control74());
            @__ctrl.Add(this.@__BuildControl__control75());
            @__ctrl.Add(this.@__BuildControl__control76());
            @__ctrl.Add(this.@__BuildControl__control77());
            @__ctrl.Add(this.@__BuildControl__control78());
            @__ctrl.Add(this.@__BuildControl__control79());
            @__ctrl.Add(this.@__BuildControl__control80());
            @__ctrl.Add(this.@__BuildControl__control81());
            @__ctrl.Add(this.@__BuildControl__control82());
            @__ctrl.Add(this.@__BuildControl__control83());
            @__ctrl.Add(this.@__BuildControl__control84());
            @__ctrl.Add(this.@__BuildControl__control85());
            @__ctrl.Add(this.@__BuildControl__control86());
            @__ctrl.Add(this.@__BuildControl__control87());
            @__ctrl.Add(this.@__BuildControl__control88());
            @__ctrl.Add(this.@__BuildControl__control89());
        }
        
        /// <summary>
        /// Select key for SqlDataSource0. The FormView passes the bound key "Code" to the select
        /// when it needs a row in edit mode.
        /// </summary>
        private Parameter @__BuildControl__control91() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "Code";
            return @__ctrl;
        }
        
        private void @__BuildControl__control90(ParameterCollection @__ctrl) {
            @__ctrl.Add(this.@__BuildControl__control91());
        }
        
        /// <summary>
        /// Backs FormView0: select, insert, update and delete for a single node of
        /// RenlaTia_AffairKind.
        /// </summary>
        private SqlDataSource @__BuildControlSqlDataSource0() {
            SqlDataSource @__ctrl = new SqlDataSource();
            this.SqlDataSource0 = @__ctrl;
            @__ctrl.ID = "SqlDataSource0";
            // Deletes by prefix, so the chosen node and every row whose Code begins with it go
            // together. For example, deleting "0101" also removes "010101" and "010102".
            @__ctrl.DeleteCommand = "DELETE FROM [RenlaTia_AffairKind] WHERE [Code] LIKE @original_Code + '%'";
            // Image and ImageType are written only when @ImageType is not ''. An empty string
            // stores NULL in both, while any other value stores @Image and @ImageType as given.
            @__ctrl.InsertCommand = "INSERT INTO [RenlaTia_AffairKind] ([ParentId], [Code], [Name], [RuleManage], [RuleManageText], [RuleWrite], [RuleWriteText], [RuleModify], [RuleModifyText], [Target], [Priority], [Url], [OrderNo], [Censor],[Comment],[Image],[ImageType]) VALUES (@ParentId, @Code, @Name, @RuleManage, @RuleManageText, @RuleWrite, @RuleWriteText, @RuleModify, @RuleModifyText, @Target, @Priority, @Url, @OrderNo, @Censor,@Comment,CASE WHEN @ImageType='' THEN NULL ELSE @Image END, CASE WHEN @ImageType='' THEN NULL ELSE @ImageType END)";
            @__ctrl.OldValuesParameterFormatString = "original_{0}";
            // Target defaults to '0000' when null, which matches the value of the next-node item
            // in lbxTarget. The Boolean flags are converted to bit so the checkbox bindings can
            // cast them directly.
            @__ctrl.SelectCommand = "SELECT [ParentId], [Code], [Name], [RuleManage], [RuleManageText], [RuleWrite], [RuleWriteText], CONVERT(bit,ISNULL(RuleModify,0)) AS RuleModify, CONVERT(bit,ISNULL(RuleModifyText,0)) AS RuleModifyText, [Url], ISNULL([Target],'0000') AS Target, [Priority], [Url], [OrderNo], [Censor], [ImageType], [Comment] FROM [RenlaTia_AffairKind] WHERE Code = @Code ORDER BY [Code]";
            // Image handling has three cases. An @ImageType of '' clears both columns to NULL. A
            // null @ImageType or @Image keeps the stored value through ISNULL. Any other value
            // replaces it. The row is found by original_Code, so the Code itself is never changed
            // here.
            @__ctrl.UpdateCommand = "UPDATE [RenlaTia_AffairKind] SET [Name] = @Name,[RuleManage] = @RuleManage,[RuleManageText] = @RuleManageText,[RuleWrite] = @RuleWrite,[RuleWriteText] = @RuleWriteText, [RuleModify] = @RuleModify, [RuleModifyText] = @RuleModifyText, [Target] = @Target,[Priority] = @Priority, [Url] = @Url, [OrderNo] = @OrderNo, [Censor] = @Censor, [Comment] = @Comment,  Image = CASE WHEN @ImageType='' THEN NULL ELSE ISNULL(@Image,Image) END, ImageType = CASE WHEN @ImageType='' THEN NULL ELSE ISNULL(@ImageType,ImageType) END  WHERE [Code] = @original_Code";
            this.@__BuildControl__control55(@__ctrl.DeleteParameters);
            this.@__BuildControl__control57(@__ctrl.UpdateParameters);
            this.@__BuildControl__control73(@__ctrl.InsertParameters);
            this.@__BuildControl__control90(@__ctrl.SelectParameters);
            @__ctrl.ConnectionString = Convert.ToString(System.Web.Compilation.ConnectionStringsExpressionBuilder.GetConnectionString("ConnRenlaTia"), CultureInfo.CurrentCulture);
            // The same base-class handler, SqlDataSource0_ImageData, runs before both insert and
            // update commands, letting both operations prepare the image-related parameters in one
            // place.
            @__ctrl.Inserting += this.SqlDataSource0_ImageData;
            @__ctrl.Updating += this.SqlDataSource0_ImageData;
            return @__ctrl;
        }
        
        /// <summary>
        /// Required node-name box in the edit template. Its Text is bound from Name and extracted
        /// back under the key "Name".
        /// </summary>
        private TextBox @__BuildControl__control93() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxName";
            @__ctrl.CssClass = "border";
            @__ctrl.Width = new Unit(77, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control93;
            return @__ctrl;
        }
        
        public void @__DataBinding__control93(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("Name"), CultureInfo.CurrentCulture);
            }
        }
        
        /// <summary>
        /// Blocks saving when tbxName is empty. Only controls with CausesValidation true, such as
        /// btnSave, trigger it. The "*" appears beside the box, and the tooltip holds the full
        /// message.
        /// </summary>
        private RequiredFieldValidator @__BuildControl__control94() {
            RequiredFieldValidator @__ctrl = new RequiredFieldValidator();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "rfvName";
            @__ctrl.ControlToValidate = "tbxName";
            @__ctrl.ErrorMessage = "*";
            @__ctrl.ToolTip = "*必须填写节点名称";
            return @__ctrl;
        }
        
        /// <summary>
        /// Display text for the selected handlers. The shared Readonly_Init handler runs at Init,
        /// and the popup button fills the box together with hdfWrite.
        /// </summary>
        private TextBox @__BuildControl__control95() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxWrite";
            @__ctrl.BackColor = Color.WhiteSmoke;
            @__ctrl.CssClass = "border";
            @__ctrl.EnableTheming = true;
            @__ctrl.Width = new Unit(77, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control95;
            @__ctrl.Init += this.Readonly_Init;
            return @__ctrl;
        }
        
        public void @__DataBinding__control95(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("RuleWriteText"), CultureInfo.CurrentCulture);
            }
        }
        
        /// <summary>
        /// Hidden RuleWrite value that goes with the visible RuleWriteText. Both are extracted, so
        /// the stored value and the display text are saved together.
        /// </summary>
        private HiddenField @__BuildControl__control96() {
            HiddenField @__ctrl = new HiddenField();
            @__ctrl.TemplateControl = this;
            @__ctrl.ID = "hdfWrite";
            @__ctrl.DataBinding += this.@__DataBinding__control96;
            return @__ctrl;
        }
        
        public void @__DataBinding__control96(object sender, EventArgs e) {
            HiddenField dataBindingExpressionBuilderTarget = ((HiddenField)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Value = Convert.ToString(this.Eval("RuleWrite"), CultureInfo.CurrentCulture);
            }
        }
        
        /// <summary>
        /// Handler picker. ClientIDMode Static fixes its client id as "ibtWrite". EnableViewState
        /// is false because it holds nothing to keep between posts.
        /// </summary>
        private ImageButton @__BuildControl__control97() {
            ImageButton @__ctrl = new ImageButton();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "ibtWrite";
            @__ctrl.EnableViewState = false;
            @__ctrl.ImageUrl = "~/Content/Images/web/icon16Select.png";
            @__ctrl.ClientIDMode = ClientIDMode.Static;
            // Opens the parent window's popup with this frame's window, a title, the
            // user-selection page, and two target ids made by replacing "ibtWrite" in the button's
            // own id with "hdfWrite" and "tbxWrite". The trailing return false stops the button
            // from posting back.
            @__ctrl.OnClientClick = "parent.popup(window.frameElement.contentWindow,'选择办理人员','../../../com/SelectUserAffair.aspx',[this.id.replace('ibtWrite','hdfWrite'),this.id.replace('ibtWrite','tbxWrite')]);return false;";
            return @__ctrl;
        }
        
        /// <summary>
        /// Sequential item preselected, so a null data item leaves Priority at "0".
        /// </summary>
        private ListItem @__BuildControl__control100() {
            ListItem @__ctrl = new ListItem();
            @__ctrl.Selected = true;
            @__ctrl.Value = "0";
            @__ctrl.Text = "顺序执行";
            return @__ctrl;
        }
        
        private ListItem @__BuildControl__control101() {
            ListItem @__ctrl = new ListItem();
            @__ctrl.Value = "1";
            @__ctrl.Text = "跳转执行";
            return @__ctrl;
        }
        
        private void @__BuildControl__control99(ListItemCollection @__ctrl) {
            @__ctrl.Add(this.@__BuildControl__control100());
            @__ctrl.Add(this.@__BuildControl__control101());
        }
        
        /// <summary>
        /// Editable flow-mode list. Its ID lbxPriority0 differs from the grid's lbxPriority, and
        /// its selection is extracted under the key "Priority".
        /// </summary>
        private ListBox @__BuildControl__control98() {
            ListBox @__ctrl = new ListBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lbxPriority0";
            @__ctrl.CssClass = "border";
            @__ctrl.Width = new Unit(22, UnitType.Percentage);
            this.@__BuildControl__control99(@__ctrl.Items);
            @__ctrl.DataBinding += this.@__DataBinding__control98;
            return @__ctrl;
        }
        
        public void @__DataBinding__control98(object sender, EventArgs e) {
            ListBox dataBindingExpressionBuilderTarget = ((ListBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.SelectedValue = Convert.ToString(this.Eval("Priority"), CultureInfo.CurrentCulture);
            }
        }
        
        private ListItem @__BuildControl__control104() {
            ListItem @__ctrl = new ListItem();
            @__ctrl.Value = "0000";
            @__ctrl.Text = "*转到下一节点";
            return @__ctrl;
        }
        
        private void @__BuildControl__control103(ListItemCollection @__ctrl) {
            @__ctrl.Add(this.@__BuildControl__control104());
        }
        
        /// <summary>
        /// Multi-select list of target nodes. It starts with the static next-node item "0000", and
        /// AppendDataBoundItems adds the bound nodes after it instead of replacing it. Selections
        /// are not returned by the extraction method.
        /// </summary>
        private ListBox @__BuildControl__control102() {
            ListBox @__ctrl = new ListBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lbxTarget";
            @__ctrl.AppendDataBoundItems = true;
            @__ctrl.CssClass = "border";
            @__ctrl.DataTextField = "Name";
            @__ctrl.DataValueField = "Code";
            @__ctrl.SelectionMode = ListSelectionMode.Multiple;
            @__ctrl.ToolTip = "最多选择5个节点";
            @__ctrl.Width = new Unit(55, UnitType.Percentage);
            this.@__BuildControl__control103(@__ctrl.Items);
            @__ctrl.DataBinding += this.@__DataBinding__control102;
            // Only this edit-template list runs lbxTarget_DataBound after binding. The
            // insert-template list has no DataBound handler.
            @__ctrl.DataBound += this.lbxTarget_DataBound;
            return @__ctrl;
        }
        
        public void @__DataBinding__control102(object sender, EventArgs e) {
            ListBox dataBindingExpressionBuilderTarget = ((ListBox)(sender));
            // Binds whatever RenlaTia.Lib.MyCode returns for the table and the selected process
            // code. When no process is selected, it passes "9999" instead of an empty string.
            dataBindingExpressionBuilderTarget.DataSource = RenlaTia.Lib.MyCode("RenlaTia_AffairKind", ((this.ddlKind.SelectedValue == "") ? "9999" : this.ddlKind.SelectedValue));
        }
        
        /// <summary>
        /// Url column, shown under the "jump condition" caption and extracted under the key "Url".
        /// </summary>
        private TextBox @__BuildControl__control105() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxUrl";
            @__ctrl.CssClass = "border";
            @__ctrl.Width = new Unit(77, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control105;
            return @__ctrl;
        }
        
        public void @__DataBinding__control105(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("Url"), CultureInfo.CurrentCulture);
            }
        }
        
        /// <summary>
        /// Execution order number. It is free text here and goes to the OrderNo parameter untyped.
        /// </summary>
        private TextBox @__BuildControl__control106() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxOrderNo";
            @__ctrl.CssClass = "border";
            @__ctrl.Width = new Unit(22, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control106;
            return @__ctrl;
        }
        
        public void @__DataBinding__control106(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("OrderNo"), CultureInfo.CurrentCulture);
            }
        }
        
        private CheckBox @__BuildControl__control107() {
            CheckBox @__ctrl = new CheckBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "cbxRuleModify";
            @__ctrl.Text = "传附件";
            @__ctrl.Width = new Unit(18, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control107;
            return @__ctrl;
        }
        
        /// <summary>
        /// Casts RuleModify straight to bool. This works on edit because SqlDataSource0's select
        /// converts null to a bit false.
        /// </summary>
        public void @__DataBinding__control107(object sender, EventArgs e) {
            CheckBox dataBindingExpressionBuilderTarget = ((CheckBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Checked = ((bool)(this.Eval("RuleModify")));
            }
        }
        
        private CheckBox @__BuildControl__control108() {
            CheckBox @__ctrl = new CheckBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "cbxRuleModifyText";
            @__ctrl.Text = "打印";
            @__ctrl.Width = new Unit(18, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control108;
            return @__ctrl;
        }
        
        public void @__DataBinding__control108(object sender, EventArgs e) {
            CheckBox dataBindingExpressionBuilderTarget = ((CheckBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Checked = ((bool)(this.Eval("RuleModifyText")));
            }
        }
        
        /// <summary>
        /// Flag labelled as "in effect". The base-class cbxCensor_Init runs on Init, before any
        /// data binding sets Checked.
        /// </summary>
        private CheckBox @__BuildControl__control109() {
            CheckBox @__ctrl = new CheckBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "cbxCensor";
            @__ctrl.Text = "生效 ";
            @__ctrl.Width = new Unit(18, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control109;
            @__ctrl.Init += this.cbxCensor_Init;
            return @__ctrl;
        }
        
        /// <summary>
        /// Sets Checked by casting the Censor column directly to bool.
        /// </summary>
        public void @__DataBinding__control109(object sender, EventArgs e) {
            CheckBox dataBindingExpressionBuilderTarget = ((CheckBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Checked = ((bool)(this.Eval("Censor")));
            }
        }
        
        /// <summary>
        /// Seal-image caption in the edit template. Its tooltip and color show whether the node
        /// already has an image.
        /// </summary>
        private Label @__BuildControl__control110() {
            Label @__ctrl = new Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblImage";
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new LiteralControl("印章图片"));
            @__ctrl.DataBinding += this.@__DataBinding__control110;
            return @__ctrl;
        }
        
        public void @__DataBinding__control110(object sender, EventArgs e) {
            Label dataBindingExpressionBuilderTarget = ((Label)(sender));
            dataBindingExpressionBuilderTarget.ToolTip = Convert.ToString(((this.Eval("ImageType") != DBNull.Value) ? string.Concat("<img src=../Seal.ashx?code=", this.Eval("Code"), ">") : ""), CultureInfo.CurrentCulture);
            dataBindingExpressionBuilderTarget.ForeColor = ((this.Eval("ImageType") != DBNull.Value) ? Color.Blue : Color.Black);
        }
        
        /// <summary>
        /// Upload box limited to image types in the browser through the Accept attribute. Its
        /// content is not in the extracted values, so anything reading the file must reach the
        /// control directly.
        /// </summary>
        private FileUpload @__BuildControl__control111() {
            FileUpload @__ctrl = new FileUpload();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "fupImage";
            ((IAttributeAccessor)(@__ctrl)).SetAttribute("Accept", "image/*");
            @__ctrl.Width = new Unit(62, UnitType.Percentage);
            return @__ctrl;
        }
        
        /// <summary>
        /// "Clear" checkbox shown in red. It is not extracted either, so any clearing has to be
        /// read from the control before the command runs.
        /// </summary>
        private CheckBox @__BuildControl__control112() {
            CheckBox @__ctrl = new CheckBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "cbxImageEmpty";
            @__ctrl.Text = "清除";
            @__ctrl.ForeColor = Color.Red;
            @__ctrl.Width = new Unit(18, UnitType.Percentage);
            return @__ctrl;
        }
        
        /// <summary>
        /// Multi-line prompt text, saved to the Comment column.
        /// </summary>
        private TextBox @__BuildControl__control113() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxComment";
            @__ctrl.CssClass = "border";
            @__ctrl.Width = new Unit(76, UnitType.Percentage);
            @__ctrl.TextMode = TextBoxMode.MultiLine;
            @__ctrl.DataBinding += this.@__DataBinding__control113;
            return @__ctrl;
        }
        
        public void @__DataBinding__control113(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("Comment"), CultureInfo.CurrentCulture);
            }
        }
        
        /// <summary>
        /// Manager display text, the twin of tbxWrite. It is filled together with hdfManage by the
        /// manager picker and uses the same Readonly_Init handler.
        /// </summary>
        private TextBox @__BuildControl__control114() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxManage";
            @__ctrl.BackColor = Color.WhiteSmoke;
            @__ctrl.CssClass = "border";
            @__ctrl.EnableTheming = true;
            @__ctrl.Width = new Unit(77, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control114;
            @__ctrl.Init += this.Readonly_Init;
            return @__ctrl;
        }
        
        public void @__DataBinding__control114(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("RuleManageText"), CultureInfo.CurrentCulture);
            }
        }
        
        private HiddenField @__BuildControl__control115() {
            HiddenField @__ctrl = new HiddenField();
            @__ctrl.TemplateControl = this;
            @__ctrl.ID = "hdfManage";
            @__ctrl.DataBinding += this.@__DataBinding__control115;
            return @__ctrl;
        }
        
        public void @__DataBinding__control115(object sender, EventArgs e) {
            HiddenField dataBindingExpressionBuilderTarget = ((HiddenField)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Value = Convert.ToString(this.Eval("RuleManage"), CultureInfo.CurrentCulture);
            }
        }
        
        private ImageButton @__BuildControl__control116() {
            ImageButton @__ctrl = new ImageButton();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "ibtManage";
            @__ctrl.EnableViewState = false;
            @__ctrl.ImageUrl = "~/Content/Images/web/icon16Select.png";
            @__ctrl.ClientIDMode = ClientIDMode.Static;
            // Same popup call as the handler picker, with ids derived from "ibtManage", so the
            // picker fills hdfManage and tbxManage.
            @__ctrl.OnClientClick = "parent.popup(window.frameElement.contentWindow,'选择管理人员','../../../com/SelectUserAffair.aspx',[this.id.replace('ibtManage','hdfManage'),this.id.replace('ibtManage','tbxManage')]);return false;";
            return @__ctrl;
        }
        
        /// <summary>
        /// Save in edit mode. CommandName "Update" makes FormView0 extract the template values and
        /// run SqlDataSource0's update, and validation runs first.
        /// </summary>
        private Button @__BuildControl__control117() {
            Button @__ctrl = new Button();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnSave";
            @__ctrl.CausesValidation = true;
            @__ctrl.CommandName = "Update";
            @__ctrl.Text = " 保 存 ";
            return @__ctrl;
        }
        
        /// <summary>
        /// Delete link. It skips validation, asks for browser confirmation first, and its "Delete"
        /// command runs the prefix delete on the current key.
        /// </summary>
        private LinkButton @__BuildControl__control118() {
            LinkButton @__ctrl = new LinkButton();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lbtDelete";
            @__ctrl.CausesValidation = false;
            @__ctrl.CommandName = "Delete";
            @__ctrl.ForeColor = Color.Red;
            @__ctrl.OnClientClick = "return confirm('您确定要删除当前节点吗？');";
            @__ctrl.Text = "删除节点";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the edit template. It starts with a 319-character slice of the resource block at
        /// offset 12943, followed by the name, handler, flow, condition, order, flag, seal, prompt
        /// and manager rows, with save and delete at the foot.
        /// </summary>
        private void @__BuildControl__control92(Control @__ctrl) {
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(this.CreateResourceBasedLiteralControl(12943, 319, false));
            @__parser.AddParsedSubObject(this.@__BuildControl__control93());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control94());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                    <li>办理人员\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control95());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control96());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control97());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                    <li>流转方式\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control98());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control102());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                    <li>跳转条件\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control105());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                    <li>执行序号\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control106());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control107());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control108());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control109());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    <li>"));
            @__parser.AddParsedSubObject(this.@__BuildControl__control110());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control111());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control112());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                    <li>提示信息\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control113());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                    <li>管理人员\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control114());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control115());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control116());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                </ol>\r\n                <dl class=\"dl form_foot clear\">\r\n                    <dt class=\"pct45\">&nbsp;</dt>\r\n                    <dt>"));
            @__parser.AddParsedSubObject(this.@__BuildControl__control117());
            @__parser.AddParsedSubObject(new LiteralControl("</dt>\r\n                    <dd>"));
            @__parser.AddParsedSubObject(this.@__BuildControl__control118());
            @__parser.AddParsedSubObject(new LiteralControl("</dd>\r\n                </dl>\r\n            "));
        }
        
        /// <summary>
        /// Edit-template extraction. Each key matches an update parameter name. Target, Code,
        /// ParentId, ImageType and the upload are not collected, so they reach the command only
        /// through the wired event handlers.
        /// </summary>
        public IOrderedDictionary @__ExtractValues__control92(Control @__container) {
            TextBox tbxName = ((TextBox)(@__container.FindControl("tbxName")));
            TextBox tbxWrite = ((TextBox)(@__container.FindControl("tbxWrite")));
            HiddenField hdfWrite = ((HiddenField)(@__container.FindControl("hdfWrite")));
            ListBox lbxPriority0 = ((ListBox)(@__container.FindControl("lbxPriority0")));
            TextBox tbxUrl = ((TextBox)(@__container.FindControl("tbxUrl")));
            TextBox tbxOrderNo = ((TextBox)(@__container.FindControl("tbxOrderNo")));
            CheckBox cbxRuleModify = ((CheckBox)(@__container.FindControl("cbxRuleModify")));
            CheckBox cbxRuleModifyText = ((CheckBox)(@__container.FindControl("cbxRuleModifyText")));
            CheckBox cbxCensor = ((CheckBox)(@__container.FindControl("cbxCensor")));
            TextBox tbxComment = ((TextBox)(@__container.FindControl("tbxComment")));
            TextBox tbxManage = ((TextBox)(@__container.FindControl("tbxManage")));
            HiddenField hdfManage = ((HiddenField)(@__container.FindControl("hdfManage")));
            OrderedDictionary @__table = new OrderedDictionary();
            if ((tbxName != null)) {
                @__table["Name"] = tbxName.Text;
            }
            if ((tbxWrite != null)) {
                @__table["RuleWriteText"] = tbxWrite.Text;
            }
            if ((hdfWrite != null)) {
                @__table["RuleWrite"] = hdfWrite.Value;
            }
            if ((lbxPriority0 != null)) {
                @__table["Priority"] = lbxPriority0.SelectedValue;
            }
            if ((tbxUrl != null)) {
                @__table["Url"] = tbxUrl.Text;
            }
            if ((tbxOrderNo != null)) {
                @__table["OrderNo"] = tbxOrderNo.Text;
            }
            if ((cbxRuleModify != null)) {
                @__table["RuleModify"] = cbxRuleModify.Checked;
            }
            if ((cbxRuleModifyText != null)) {
                @__table["RuleModifyText"] = cbxRuleModifyText.Checked;
            }
            if ((cbxCensor != null)) {
                @__table["Censor"] = cbxCensor.Checked;
            }
            if ((tbxComment != null)) {
                @__table["Comment"] = tbxComment.Text;
            }
            if ((tbxManage != null)) {
                @__table["RuleManageText"] = tbxManage.Text;
            }
            if ((hdfManage != null)) {
                @__table["RuleManage"] = hdfManage.Value;
            }
            return @__table;
        }
        
        /// <summary>
        /// Insert-template name box. Its ID matches the edit template's, so one extraction key set
        /// fits both modes.
        /// </summary>
        private TextBox @__BuildControl__control120() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxName";
            @__ctrl.CssClass = "border";
            @__ctrl.Width = new Unit(77, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control120;
            return @__ctrl;
        }
        
        public void @__DataBinding__control120(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("Name"), CultureInfo.CurrentCulture);
            }
        }
        
        private RequiredFieldValidator @__BuildControl__control121() {
            RequiredFieldValidator @__ctrl = new RequiredFieldValidator();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "rfvName";
            @__ctrl.ControlToValidate = "tbxName";
            @__ctrl.ErrorMessage = "*";
            @__ctrl.ToolTip = "*必须填写节点名称";
            return @__ctrl;
        }
        
        private TextBox @__BuildControl__control122() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxWrite";
            @__ctrl.BackColor = Color.WhiteSmoke;
            @__ctrl.CssClass = "border";
            @__ctrl.EnableTheming = true;
            @__ctrl.Width = new Unit(77, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control122;
            @__ctrl.Init += this.Readonly_Init;
            return @__ctrl;
        }
        
        public void @__DataBinding__control122(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("RuleWriteText"), CultureInfo.CurrentCulture);
            }
        }
        
        private HiddenField @__BuildControl__control123() {
            HiddenField @__ctrl = new HiddenField();
            @__ctrl.TemplateControl = this;
            @__ctrl.ID = "hdfWrite";
            @__ctrl.DataBinding += this.@__DataBinding__control123;
            return @__ctrl;
        }
        
        public void @__DataBinding__control123(object sender, EventArgs e) {
            HiddenField dataBindingExpressionBuilderTarget = ((HiddenField)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Value = Convert.ToString(this.Eval("RuleWrite"), CultureInfo.CurrentCulture);
            }
        }
        
        private ImageButton @__BuildControl__control124() {
            ImageButton @__ctrl = new ImageButton();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "ibtWrite";
            @__ctrl.EnableViewState = false;
            @__ctrl.ImageUrl = "~/Content/Images/web/icon16Select.png";
            @__ctrl.ClientIDMode = ClientIDMode.Static;
            @__ctrl.OnClientClick = "parent.popup(window.frameElement.contentWindow,'选择办理人员','../../../com/SelectUserAffair.aspx',[this.id.replace('ibtWrite','hdfWrite'),this.id.replace('ibtWrite','tbxWrite')]);return false;";
            return @__ctrl;
        }
        
        private ListItem @__BuildControl__control127() {
            ListItem @__ctrl = new ListItem();
            @__ctrl.Selected = true;
            @__ctrl.Value = "0";
            @__ctrl.Text = "顺序执行";
            return @__ctrl;
        }
        
        private ListItem @__BuildControl__control128() {
            ListItem @__ctrl = new ListItem();
            @__ctrl.Value = "1";
            @__ctrl.Text = "跳转执行";
            return @__ctrl;
        }
        
        private void @__BuildControl__control126(ListItemCollection @__ctrl) {
            @__ctrl.Add(this.@__BuildControl__control127());
            @__ctrl.Add(this.@__BuildControl__control128());
        }
        
        private ListBox @__BuildControl__control125() {
            ListBox @__ctrl = new ListBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lbxPriority0";
            @__ctrl.CssClass = "border";
            @__ctrl.Width = new Unit(22, UnitType.Percentage);
            this.@__BuildControl__control126(@__ctrl.Items);
            @__ctrl.DataBinding += this.@__DataBinding__control125;
            return @__ctrl;
        }
        
        public void @__DataBinding__control125(object sender, EventArgs e) {
            ListBox dataBindingExpressionBuilderTarget = ((ListBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.SelectedValue = Convert.ToString(this.Eval("Priority"), CultureInfo.CurrentCulture);
            }
        }
        
        /// <summary>
        /// In insert mode the next-node item starts selected, so a new node targets "0000" unless
        /// the user picks others.
        /// </summary>
        private ListItem @__BuildControl__control131() {
            ListItem @__ctrl = new ListItem();
            @__ctrl.Value = "0000";
            @__ctrl.Selected = true;
            @__ctrl.Text = "*转到下一节点";
            return @__ctrl;
        }
        
        private void @__BuildControl__control130(ListItemCollection @__ctrl) {
            @__ctrl.Add(this.@__BuildControl__control131());
        }
        
        private ListBox @__BuildControl__control129() {
            ListBox @__ctrl = new ListBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lbxTarget";
            @__ctrl.AppendDataBoundItems = true;
            @__ctrl.CssClass = "border";
            @__ctrl.DataTextField = "Name";
            @__ctrl.DataValueField = "Code";
            @__ctrl.SelectionMode = ListSelectionMode.Multiple;
            @__ctrl.ToolTip = "最多选择5个节点";
            @__ctrl.Width = new Unit(55, UnitType.Percentage);
            this.@__BuildControl__control130(@__ctrl.Items);
            @__ctrl.DataBinding += this.@__DataBinding__control129;
            return @__ctrl;
        }
        
        public void @__DataBinding__control129(object sender, EventArgs e) {
            ListBox dataBindingExpressionBuilderTarget = ((ListBox)(sender));
            // Same target-node source as the edit template, including the "9999" substitute when
            // no process is chosen.
            dataBindingExpressionBuilderTarget.DataSource = RenlaTia.Lib.MyCode("RenlaTia_AffairKind", ((this.ddlKind.SelectedValue == "") ? "9999" : this.ddlKind.SelectedValue));
        }
        
        private TextBox @__BuildControl__control132() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxUrl";
            @__ctrl.CssClass = "border";
            @__ctrl.Width = new Unit(77, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control132;
            return @__ctrl;
        }
        
        public void @__DataBinding__control132(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("Url"), CultureInfo.CurrentCulture);
            }
        }
        
        private TextBox @__BuildControl__control133() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxOrderNo";
            @__ctrl.CssClass = "border";
            @__ctrl.Width = new Unit(22, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control133;
            return @__ctrl;
        }
        
        public void @__DataBinding__control133(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("OrderNo"), CultureInfo.CurrentCulture);
            }
        }
        
        private CheckBox @__BuildControl__control134() {
            CheckBox @__ctrl = new CheckBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "cbxRuleModify";
            @__ctrl.Text = "传附件";
            @__ctrl.Width = new Unit(18, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control134;
            return @__ctrl;
        }
        
        public void @__DataBinding__control134(object sender, EventArgs e) {
            CheckBox dataBindingExpressionBuilderTarget = ((CheckBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Checked = ((bool)(this.Eval("RuleModify")));
            }
        }
        
        private CheckBox @__BuildControl__control135() {
            CheckBox @__ctrl = new CheckBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "cbxRuleModifyText";
            @__ctrl.Text = "打印";
            @__ctrl.Width = new Unit(18, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control135;
            return @__ctrl;
        }
        
        public void @__DataBinding__control135(object sender, EventArgs e) {
            CheckBox dataBindingExpressionBuilderTarget = ((CheckBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Checked = ((bool)(this.Eval("RuleModifyText")));
            }
        }
        
        private CheckBox @__BuildControl__control136() {
            CheckBox @__ctrl = new CheckBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "cbxCensor";
            @__ctrl.Text = "生效 ";
            @__ctrl.Width = new Unit(18, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control136;
            @__ctrl.Init += this.cbxCensor_Init;
            return @__ctrl;
        }
        
        public void @__DataBinding__control136(object sender, EventArgs e) {
            CheckBox dataBindingExpressionBuilderTarget = ((CheckBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Checked = ((bool)(this.Eval("Censor")));
            }
        }
        
        /// <summary>
        /// Insert-mode upload. The seal caption here is plain literal text, with no tooltip
        /// preview.
        /// </summary>
        private FileUpload @__BuildControl__control137() {
            FileUpload @__ctrl = new FileUpload();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "fupImage";
            ((IAttributeAccessor)(@__ctrl)).SetAttribute("Accept", "image/*");
            @__ctrl.Width = new Unit(62, UnitType.Percentage);
            return @__ctrl;
        }
        
        private CheckBox @__BuildControl__control138() {
            CheckBox @__ctrl = new CheckBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "cbxImageEmpty";
            @__ctrl.Text = "清除";
            @__ctrl.ForeColor = Color.Red;
            @__ctrl.Width = new Unit(18, UnitType.Percentage);
            return @__ctrl;
        }
        
        private TextBox @__BuildControl__control139() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxComment";
            @__ctrl.CssClass = "border";
            @__ctrl.Width = new Unit(76, UnitType.Percentage);
            @__ctrl.TextMode = TextBoxMode.MultiLine;
            @__ctrl.DataBinding += this.@__DataBinding__control139;
            return @__ctrl;
        }
        
        public void @__DataBinding__control139(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("Comment"), CultureInfo.CurrentCulture);
            }
        }
        
        private TextBox @__BuildControl__control140() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxManage";
            @__ctrl.BackColor = Color.WhiteSmoke;
            @__ctrl.CssClass = "border";
            @__ctrl.EnableTheming = true;
            @__ctrl.Width = new Unit(77, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control140;
            @__ctrl.Init += this.Readonly_Init;
            return @__ctrl;
        }
        
        public void @__DataBinding__control140(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("RuleManageText"), CultureInfo.CurrentCulture);
            }
        }
        
        private HiddenField @__BuildControl__control141() {
            HiddenField @__ctrl = new HiddenField();
            @__ctrl.TemplateControl = this;
            @__ctrl.ID = "hdfManage";
            @__ctrl.DataBinding += this.@__DataBinding__control141;
            return @__ctrl;
        }
        
        public void @__DataBinding__control141(object sender, EventArgs e) {
            HiddenField dataBindingExpressionBuilderTarget = ((HiddenField)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Value = Convert.ToString(this.Eval("RuleManage"), CultureInfo.CurrentCulture);
            }
        }
        
        private ImageButton @__BuildControl__control142() {
            ImageButton @__ctrl = new ImageButton();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "ibtManage";
            @__ctrl.EnableViewState = false;
            @__ctrl.ImageUrl = "~/Content/Images/web/icon16Select.png";
            @__ctrl.ClientIDMode = ClientIDMode.Static;
            @__ctrl.OnClientClick = "parent.popup(window.frameElement.contentWindow,'选择管理人员','../../../com/SelectUserAffair.aspx',[this.id.replace('ibtManage','hdfManage'),this.id.replace('ibtManage','tbxManage')]);return false;";
            return @__ctrl;
        }
        
        /// <summary>
        /// Insert save. CommandName "Insert" makes FormView0 extract values and run the insert
        /// after validation. The insert form has no delete link.
        /// </summary>
        private Button @__BuildControl__control143() {
            Button @__ctrl = new Button();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnSave";
            @__ctrl.CausesValidation = true;
            @__ctrl.CommandName = "Insert";
            @__ctrl.Text = " 保 存 ";
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the insert template from the 319-character resource slice at offset 13262, then
        /// the same rows as the edit template with insert defaults.
        /// </summary>
        private void @__BuildControl__control119(Control @__ctrl) {
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(this.CreateResourceBasedLiteralControl(13262, 319, false));
            @__parser.AddParsedSubObject(this.@__BuildControl__control120());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control121());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                    <li>办理人员\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control122());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control123());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control124());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                    <li>流转方式\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control125());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control129());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                    <li>跳转条件\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control132());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                    <li>执行序号\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control133());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control134());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control135());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control136());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    <li>印章图片\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control137());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control138());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                    <li>提示信息\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control139());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                    <li>管理人员\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control140());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control141());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control142());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                </ol>\r\n                <dl class=\"dl form_foot clear\">\r\n                    <dt class=\"pct45\">&nbsp;</dt>\r\n                    <dt>"));
            @__parser.AddParsedSubObject(this.@__BuildControl__control143());
            @__parser.AddParsedSubObject(new LiteralControl("</dt>\r\n                    <dd></dd>\r\n                </dl>\r\n            "));
        }
        
        /// <summary>
        /// Insert extraction, using the same keys as the edit version. Code, ParentId, Target and
        /// ImageType are not collected here.
        /// </summary>
        public IOrderedDictionary @__ExtractValues__control119(Control @__container) {
            TextBox tbxName = ((TextBox)(@__container.FindControl("tbxName")));
            TextBox tbxWrite = ((TextBox)(@__container.FindControl("tbxWrite")));
            HiddenField hdfWrite = ((HiddenField)(@__container.FindControl("hdfWrite")));
            ListBox lbxPriority0 = ((ListBox)(@__container.FindControl("lbxPriority0")));
            TextBox tbxUrl = ((TextBox)(@__container.FindControl("tbxUrl")));
            TextBox tbxOrderNo = ((TextBox)(@__container.FindControl("tbxOrderNo")));
            CheckBox cbxRuleModify = ((CheckBox)(@__container.FindControl("cbxRuleModify")));
            CheckBox cbxRuleModifyText = ((CheckBox)(@__container.FindControl("cbxRuleModifyText")));
            CheckBox cbxCensor = ((CheckBox)(@__container.FindControl("cbxCensor")));
            TextBox tbxComment = ((TextBox)(@__container.FindControl("tbxComment")));
            TextBox tbxManage = ((TextBox)(@__container.FindControl("tbxManage")));
            HiddenField hdfManage = ((HiddenField)(@__container.FindControl("hdfManage")));
            OrderedDictionary @__table = new OrderedDictionary();
            if ((tbxName != null)) {
                @__table["Name"] = tbxName.Text;
            }
            if ((tbxWrite != null)) {
                @__table["RuleWriteText"] = tbxWrite.Text;
            }
            if ((hdfWrite != null)) {
                @__table["RuleWrite"] = hdfWrite.Value;
            }
            if ((lbxPriority0 != null)) {
                @__table["Priority"] = lbxPriority0.SelectedValue;
            }
            if ((tbxUrl != null)) {
                @__table["Url"] = tbxUrl.Text;
            }
            if ((tbxOrderNo != null)) {
                @__table["OrderNo"] = tbxOrderNo.Text;
            }
            if ((cbxRuleModify != null)) {
                @__table["RuleModify"] = cbxRuleModify.Checked;
            }
            if ((cbxRuleModifyText != null)) {
                @__table["RuleModifyText"] = cbxRuleModifyText.Checked;
            }
            if ((cbxCensor != null)) {
                @__table["Censor"] = cbxCensor.Checked;
            }
            if ((tbxComment != null)) {
                @__table["Comment"] = tbxComment.Text;
            }
            if ((tbxManage != null)) {
                @__table["RuleManageText"] = tbxManage.Text;
            }
            if ((hdfManage != null)) {
                @__table["RuleManage"] = hdfManage.Value;
            }
            return @__table;
        }
        
        /// <summary>
        /// Popup for one node, bound to SqlDataSource0 with Code as the data key. The edit template
        /// is used for existing nodes and the insert template for new ones.
        /// </summary>
        private FormView @__BuildControlFormView0() {
            FormView @__ctrl = new FormView();
            this.FormView0 = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.EditItemTemplate = new CompiledBindableTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control92), new ExtractTemplateValuesMethod(this.@__ExtractValues__control92));
            @__ctrl.InsertItemTemplate = new CompiledBindableTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control119), new ExtractTemplateValuesMethod(this.@__ExtractValues__control119));
            @__ctrl.ID = "FormView0";
            @__ctrl.DataKeyNames = new string[] {
                    "Code"};
            @__ctrl.DataSourceID = "SqlDataSource0";
            // Opens in Insert mode by default, so the popup shows the blank form unless a handler
            // switches the mode.
            @__ctrl.DefaultMode = FormViewMode.Insert;
            @__ctrl.Width = new Unit(360, UnitType.Pixel);
            @__ctrl.ClientIDMode = ClientIDMode.Static;
            @__ctrl.CellPadding = 0;
            @__ctrl.CssClass = "modalPopup";
            ((IAttributeAccessor)(@__ctrl)).SetAttribute("Style", "margin-left:-180px;margin-top:-125px;");
            // The base-class handlers run before insert and update, and after delete, insert and
            // update complete.
            @__ctrl.ItemDeleted += this.FormView0_ItemDeleted;
            @__ctrl.ItemInserting += this.FormView0_ItemInserting;
            @__ctrl.ItemUpdating += this.FormView0_ItemUpdating;
            @__ctrl.ItemInserted += this.FormView0_ItemInserted;
            @__ctrl.ItemUpdated += this.FormView0_ItemUpdated;
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control145() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "original_Code";
            return @__ctrl;
        }
        
        private void @__BuildControl__control144(ParameterCollection @__ctrl) {
            @__ctrl.Add(this.@__BuildControl__control145());
        }
        
        private Parameter @__BuildControl__control147() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "Memo";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control148() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "RuleList";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control149() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "RuleListText";
            return @__ctrl;
        }
        
        private Parameter @__BuildControl__control150() {
            Parameter @__ctrl = new Parameter();
            @__ctrl.Name = "original_Code";
            return @__ctrl;
        }
        
        private void @__BuildControl__control146(ParameterCollection @__ctrl) {
            @__ctrl.Add(this.@__BuildControl__control147());
            @__ctrl.Add(this.@__BuildControl__control148());
            @__ctrl.Add(this.@__BuildControl__control149());
            @__ctrl.Add(this.@__BuildControl__control150());
        }
        
        private ControlParameter @__BuildControl__control152() {
            ControlParameter @__ctrl = new ControlParameter();
            @__ctrl.ControlID = "ddlKind";
            @__ctrl.Name = "Code";
            @__ctrl.PropertyName = "SelectedValue";
            return @__ctrl;
        }
        
        private void @__BuildControl__control151(ParameterCollection @__ctrl) {
            @__ctrl.Add(this.@__BuildControl__control152());
        }
        
        /// <summary>
        /// Backs fmvForm. It reads and updates the form text and numbering fields of the process
        /// whose Code equals the dropdown's selected value.
        /// </summary>
        private SqlDataSource @__BuildControlsdsForm() {
            SqlDataSource @__ctrl = new SqlDataSource();
            this.sdsForm = @__ctrl;
            @__ctrl.ID = "sdsForm";
            @__ctrl.OldValuesParameterFormatString = "original_{0}";
            // Keyed on ddlKind's selected code, so the form edits the top-level process row and
            // not an individual node.
            @__ctrl.SelectCommand = "SELECT [Code], [Name],[Memo], [RuleList], [RuleListText] FROM [RenlaTia_AffairKind] WHERE Code = @Code ORDER BY [Code]";
            // Writes Memo, RuleList and RuleListText only. The Name shown in the popup title is
            // never written back.
            @__ctrl.UpdateCommand = "UPDATE [RenlaTia_AffairKind] SET [Memo] = @Memo,  RuleList = @RuleList,RuleListText = @RuleListText WHERE [Code] = @original_Code";
            this.@__BuildControl__control144(@__ctrl.DeleteParameters);
            this.@__BuildControl__control146(@__ctrl.UpdateParameters);
            this.@__BuildControl__control151(@__ctrl.SelectParameters);
            @__ctrl.ConnectionString = Convert.ToString(System.Web.Compilation.ConnectionStringsExpressionBuilder.GetConnectionString("ConnRenlaTia"), CultureInfo.CurrentCulture);
            return @__ctrl;
        }
        
        /// <summary>
        /// Shows the process name in the popup title.
        /// </summary>
        private Label @__BuildControl__control154() {
            Label @__ctrl = new Label();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "lblName";
            @__ctrl.DataBinding += this.@__DataBinding__control154;
            return @__ctrl;
        }
        
        public void @__DataBinding__control154(object sender, EventArgs e) {
            Label dataBindingExpressionBuilderTarget = ((Label)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("Name"), CultureInfo.CurrentCulture);
            }
        }
        
        /// <summary>
        /// Large multi-line editor for the Memo column. Its static client id "tbxMemo" lets page
        /// scripts address it by a fixed id.
        /// </summary>
        private TextBox @__BuildControl__control155() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxMemo";
            @__ctrl.ClientIDMode = ClientIDMode.Static;
            @__ctrl.TextMode = TextBoxMode.MultiLine;
            @__ctrl.Width = new Unit(99.8f, UnitType.Percentage);
            @__ctrl.Height = new Unit(350, UnitType.Pixel);
            @__ctrl.DataBinding += this.@__DataBinding__control155;
            return @__ctrl;
        }
        
        public void @__DataBinding__control155(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("Memo"), CultureInfo.CurrentCulture);
            }
        }
        
        /// <summary>
        /// Fixed help text describing how brace markers in the form text become inputs and which
        /// numbered codes select validation types or auto-fill. Nothing in this file applies those
        /// rules.
        /// </summary>
        private Literal @__BuildControl__control156() {
            Literal @__ctrl = new Literal();
            @__ctrl.TemplateControl = this;
            @__ctrl.ID = "ltlTip";
            @__ctrl.Text = "<b>表单项生成规则：</b>表格空单元格生成选填文本框，{}及{ }生成选填和必填文本区，{A,B,C}生成下拉列表框；{}中二位数字及其他字符生成文本框的初始值。<b>有效性验证规则：</b>必填且验证类型 {0}文本，{1}数值，{2}数字，{3}日期，{4}选填日期，{5}日期时间，{6}电话，{7}图片；自动填写 {8}姓名，{9}部门。";
            return @__ctrl;
        }
        
        /// <summary>
        /// RuleList box, shown under the "auto numbering" caption.
        /// </summary>
        private TextBox @__BuildControl__control157() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxRuleList";
            @__ctrl.Width = new Unit(40, UnitType.Percentage);
            @__ctrl.CssClass = "border";
            @__ctrl.DataBinding += this.@__DataBinding__control157;
            return @__ctrl;
        }
        
        public void @__DataBinding__control157(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("RuleList"), CultureInfo.CurrentCulture);
            }
        }
        
        /// <summary>
        /// RuleListText box, shown under the "number prefix" caption.
        /// </summary>
        private TextBox @__BuildControl__control158() {
            TextBox @__ctrl = new TextBox();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "tbxRuleListText";
            @__ctrl.CssClass = "border";
            @__ctrl.Width = new Unit(40, UnitType.Percentage);
            @__ctrl.DataBinding += this.@__DataBinding__control158;
            return @__ctrl;
        }
        
        public void @__DataBinding__control158(object sender, EventArgs e) {
            TextBox dataBindingExpressionBuilderTarget = ((TextBox)(sender));
            if ((this.Page.GetDataItem() != null)) {
                dataBindingExpressionBuilderTarget.Text = Convert.ToString(this.Eval("RuleListText"), CultureInfo.CurrentCulture);
            }
        }
        
        /// <summary>
        /// Save for the form popup. It skips validation, so the node-name validator cannot block
        /// it. "Update" runs sdsForm's update using original_Code.
        /// </summary>
        private Button @__BuildControl__control159() {
            Button @__ctrl = new Button();
            @__ctrl.TemplateControl = this;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.ID = "btnSave";
            @__ctrl.CausesValidation = false;
            @__ctrl.CommandName = "Update";
            @__ctrl.Text = " 保 存 ";
            return @__ctrl;
        }
        
        /// <summary>
        /// The title bar's close element hides #fmvForm with jQuery in the browser only. No
        /// postback happens, so the server-side Visible state is unchanged.
        /// </summary>
        private void @__BuildControl__control153(Control @__ctrl) {
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                <dl id=\"modalPopupTitle\" class=\"modalPopupTitle\">\r\n                    <dt>设置表单："));
            @__parser.AddParsedSubObject(this.@__BuildControl__control154());
            @__parser.AddParsedSubObject(new LiteralControl("</dt>\r\n                    <dd class=\"modalPopupClose\" onclick=\"$('#fmvForm').hide();\"></dd>\r\n                </dl>\r\n                "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control155());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                <div class=\"tip\">\r\n                    "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control156());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                </div>\r\n                <ul class=\"ul\">\r\n                    <li class=\"li\">\r\n                        自动编号 "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control157());
            @__parser.AddParsedSubObject(new LiteralControl("&nbsp;\r\n                        编号前缀 "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control158());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                    <li class=\"form_foot aligncenter\">\r\n                        "));
            @__parser.AddParsedSubObject(this.@__BuildControl__control159());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                    </li>\r\n                </ul>\r\n            "));
        }
        
        /// <summary>
        /// Returns Name, Memo, RuleList and RuleListText. Only the last three match sdsForm's
        /// update statement.
        /// </summary>
        public IOrderedDictionary @__ExtractValues__control153(Control @__container) {
            Label lblName = ((Label)(@__container.FindControl("lblName")));
            TextBox tbxMemo = ((TextBox)(@__container.FindControl("tbxMemo")));
            TextBox tbxRuleList = ((TextBox)(@__container.FindControl("tbxRuleList")));
            TextBox tbxRuleListText = ((TextBox)(@__container.FindControl("tbxRuleListText")));
            OrderedDictionary @__table = new OrderedDictionary();
            if ((lblName != null)) {
                @__table["Name"] = lblName.Text;
            }
            if ((tbxMemo != null)) {
                @__table["Memo"] = tbxMemo.Text;
            }
            if ((tbxRuleList != null)) {
                @__table["RuleList"] = tbxRuleList.Text;
            }
            if ((tbxRuleListText != null)) {
                @__table["RuleListText"] = tbxRuleListText.Text;
            }
            return @__table;
        }
        
        /// <summary>
        /// Form-template popup, always in Edit mode and bound to sdsForm. It starts hidden and 740
        /// pixels wide, centered by the -370-pixel left margin.
        /// </summary>
        private FormView @__BuildControlfmvForm() {
            FormView @__ctrl = new FormView();
            this.fmvForm = @__ctrl;
            @__ctrl.ApplyStyleSheetSkin(this);
            @__ctrl.EditItemTemplate = new CompiledBindableTemplateBuilder(new BuildTemplateMethod(this.@__BuildControl__control153), new ExtractTemplateValuesMethod(this.@__ExtractValues__control153));
            @__ctrl.ID = "fmvForm";
            @__ctrl.DataKeyNames = new string[] {
                    "Code"};
            @__ctrl.DefaultMode = FormViewMode.Edit;
            @__ctrl.Width = new Unit(740, UnitType.Pixel);
            @__ctrl.ClientIDMode = ClientIDMode.Static;
            @__ctrl.CellPadding = 0;
            @__ctrl.DataSourceID = "sdsForm";
            @__ctrl.Visible = false;
            @__ctrl.CssClass = "modalPopup";
            ((IAttributeAccessor)(@__ctrl)).SetAttribute("Style", "margin-left:-370px;margin-top:-250px;");
            return @__ctrl;
        }
        
        /// <summary>
        /// Page form. Adding the children in this order places the data sources before the controls
        /// that name them.
        /// </summary>
        private HtmlForm @__BuildControlform1() {
            HtmlForm @__ctrl = new HtmlForm();
            this.form1 = @__ctrl;
            @__ctrl.ID = "form1";
            ((IAttributeAccessor)(@__ctrl)).SetAttribute("onsubmit", "parent.popup(window.frameElement.contentWindow);return true;");
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new LiteralControl("\r\n        "));
            @__parser.AddParsedSubObject(this.@__BuildControlSqlDataSource1());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n        <dl class=\"dl form_bar\">\r\n            <dt>流程：\r\n                "));
            @__parser.AddParsedSubObject(this.@__BuildControlddlKind());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                &nbsp;"));
            @__parser.AddParsedSubObject(this.@__BuildControllblTotal());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n            </dt>\r\n            <dt>\r\n                &nbsp;"));
            @__parser.AddParsedSubObject(this.@__BuildControllbtNew());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                &nbsp;"));
            @__parser.AddParsedSubObject(this.@__BuildControllbtSetForm());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n            </dt>\r\n            <dd>\r\n                    "));
            @__parser.AddParsedSubObject(this.@__BuildControllblKeyword());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                "));
            @__parser.AddParsedSubObject(this.@__BuildControltbxKeyword());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n                "));
            @__parser.AddParsedSubObject(this.@__BuildControlbtnSearch());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n            </dd>\r\n        </dl>\r\n        "));
            @__parser.AddParsedSubObject(this.@__BuildControlGridView1());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n        \r\n        "));
            @__parser.AddParsedSubObject(this.@__BuildControlSqlDataSource0());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n        "));
            @__parser.AddParsedSubObject(this.@__BuildControlFormView0());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n        \r\n        "));
            @__parser.AddParsedSubObject(this.@__BuildControlsdsForm());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n        "));
            @__parser.AddParsedSubObject(this.@__BuildControlfmvForm());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n    "));
            return @__ctrl;
        }
        
        /// <summary>
        /// Builds the page: culture first, then the doctype and html opening, the head, the form
        /// and the closing tags, in that order.
        /// </summary>
        private void @__BuildControlTree(app_oa_affair_admin_kind_aspx @__ctrl) {
            this.InitializeCulture();
            IParserAccessor @__parser = ((IParserAccessor)(@__ctrl));
            @__parser.AddParsedSubObject(new LiteralControl("\r\n<!DOCTYPE html>\r\n<html>\r\n"));
            @__parser.AddParsedSubObject(this.@__BuildControl__control2());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n<body>\r\n    "));
            @__parser.AddParsedSubObject(this.@__BuildControlform1());
            @__parser.AddParsedSubObject(new LiteralControl("\r\n</body>\r\n</html>\r\n"));
        }
        
        /// <summary>
        /// Order matters here. The resource pointer must be set before the tree is built, because
        /// the templates and the head render read from it. Dependencies are added after the build.
        /// </summary>
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.SetStringResourcePointer(global::ASP.app_oa_affair_admin_kind_aspx.@__stringResource, 0);
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.app_oa_affair_admin_kind_aspx.@__fileDependencies);
        }
        
        /// <summary>
        /// Fixed hash that identifies this page type's control tree.
        /// </summary>
        public override int GetTypeHashCode() {
            return 1723137353;
        }
        
        /// <summary>
        /// Adds nothing of its own and hands request processing straight to the base page.
        /// </summary>
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
    }
}

#pragma warning restore 1591
