<%@ Page Language="C#" CodeBehind="Flow.aspx.cs"
    Inherits="RenlaTia.App.OA.Affair.Adm.Flow" %>

<%@ Import Namespace="Web" %>
<%@ Import Namespace="RenlaTia" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
    <link href="../../../../content/renlatia.min.css" rel="stylesheet" type="text/css" />
    <link href="../../../../content/jquery.tooltip.css" rel="stylesheet" type="text/css" />
    <script src="../../../Scripts/WebLib.min.js?v=17.11.6<%=Application["Upgrade"]!=null&&System.Convert.ToBoolean(Application["Upgrade"])?"?"+DateTime.Now.ToString("fff"):"" %>" type="text/javascript"></script>
    <script src="../../../Scripts/jquery.min.js" type="text/javascript"></script>
    <script src="../../../Scripts/jquery.tooltip.min.js?v=17.11.6" type="text/javascript"></script>
    <script type="text/javascript">
        $(document).ready(function () {
            $("#GridView1 >tbody>tr>td>a.touch-origin").click(function (event) {
                if ($(this).html() == "修改") {
                    $("#FormView0")[0].scrollIntoView();
                    //  修改配置
                    $("#tbxName").focus();
                }
                else if ($(this).html() == "设置表单") {
                    $("#fmvForm")[0].scrollIntoView();
                    $("#tbxMemo").focus();;
                }
            });
        });
    </script>
</head>
<body>
    <form id="form1" onsubmit="parent.popup(window.frameElement.contentWindow);return true;" runat="server">
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
            SelectCommand="SELECT Code, OrderNo, Name, RuleWrite, RuleWriteText, Priority, Target, CONVERT(bit,ISNULL(RuleModify,0)) AS RuleModify, CONVERT(bit,ISNULL(RuleModifyText,0)) AS RuleModifyText,Memo, targetText=ISNULL(STUFF((select ','+Name from RenlaTia_AffairKind where ',' + my.Target + ',' LIKE '%,' + code + ',%' for XML path('')),1,1,''),'*转到下一节点') FROM RenlaTia_AffairKind  my WHERE Code LIKE @Kind + '%' AND Name LIKE '%' + @Name + '%' ORDER BY OrderNo,Code" OldValuesParameterFormatString="original_{0}" CancelSelectOnNullParameter="False"
            OnSelected="SqlDataSource1_Selected">
            <SelectParameters>
                <asp:ControlParameter ControlId="ddlKind" Name="Kind" PropertyName="SelectedValue" />
                <asp:ControlParameter ControlId="tbxKeyword" Name="Name" PropertyName="Text" ConvertEmptyStringToNull="False" />
            </SelectParameters>
            <DeleteParameters>
                <asp:Parameter Name="original_Id" />
            </DeleteParameters>
        </asp:SqlDataSource>
        <dl class="dl form_bar">
            <dt>流程：
                <asp:DropDownList ID="ddlKind" runat="server" DataSource='<%#RenlaTia.Lib.GetTable("SELECT Code,Name FROM RenlaTia_AffairKind WHERE ParentId = 0 AND " + Web.Lib.MyRule("RuleManage", User.Identity.Name, 0) + " ORDER BY OrderNo,Code") %>'
                    DataTextField="Name" DataValueField="Code" AppendDataBoundItems="True" CssClass="border"
                    AutoPostBack="True" OnDataBound="ddlKind_DataBound">
                </asp:DropDownList>
                &nbsp;<asp:Label ID="lblTotal" runat="server"></asp:Label>
            </dt>
            <dt>
                &nbsp;<asp:LinkButton ID="lbtNewNode" runat="server" CausesValidation="False" OnCommand="lbtNewNode_Command"
                    Visible='<%#ddlKind.SelectedValue==""?false:true %>'>新建节点</asp:LinkButton>
                &nbsp;<asp:LinkButton ID="lbtSetForm" runat="server" CausesValidation="False" OnCommand="lbtSetForm_Command"
                    Visible='<%#ddlKind.SelectedValue==""?false:true %>'>设置表单</asp:LinkButton>
            </dt>
            <dd>
                    <asp:Label ID="lblKeyword" runat="server" Text="节点名称：" ToolTip="查询条件：节点名称"></asp:Label>
                <asp:TextBox ID="tbxKeyword" runat="server" CssClass="border"></asp:TextBox>
                <asp:Button ID="btnSearch" runat="server" Text="搜索" />
            </dd>
        </dl>
        <asp:GridView ID="GridView1" runat="server" AllowSorting="True" AutoGenerateColumns="False"
           DataSourceID="SqlDataSource1" CssClass="grid"
            Width="100%" PageSize="20">
            <Columns>
                <asp:TemplateField HeaderText="执行序号" SortExpression="OrderNo">
                    <ItemTemplate>
                        <asp:Label ID="Label2" runat="server" Text='<%#Bind("OrderNo")%>'></asp:Label>
                    </ItemTemplate>
                    <ItemStyle Width="60px" />
                </asp:TemplateField>
                <asp:BoundField DataField="Code" HeaderText="节点代码" SortExpression="Code">
                    <HeaderStyle Font-Bold="True" />
                    <ItemStyle Font-Bold="False" Width="60px" />
                </asp:BoundField>
                <asp:TemplateField HeaderText="节点名称" SortExpression="Name">
                    <ItemTemplate>
                        <asp:Label ID="lblName" runat="server" Text='<%#Bind("Name")%>'></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:TemplateField HeaderText="办理人员" SortExpression="RuleWriteText">
                    <ItemTemplate>
                        <asp:TextBox ID="tbxRuleWriteText" runat="server" CssClass="noborder"
                            Text='<%#Bind("RuleWriteText")%>' Width="99%" ReadOnly="True"></asp:TextBox>
                    </ItemTemplate>
                    <ItemStyle Width="100px" />
                </asp:TemplateField>
                <asp:TemplateField HeaderText="流转方式" SortExpression="Priority">
                    <ItemTemplate>
                        <asp:ListBox ID="lbxPriority" runat="server" CssClass="border"
                            SelectedValue='<%#Bind("Priority")%>' Enabled="False"
                            Rows="1">
                            <asp:ListItem Value="0">顺序执行</asp:ListItem>
                            <asp:ListItem Value="1">跳转执行</asp:ListItem>
                        </asp:ListBox>
                    </ItemTemplate>
                    <ItemStyle Width="70px" />
                </asp:TemplateField>
                <asp:TemplateField HeaderText="转到的节点" SortExpression="Target">
                    <ItemTemplate>
                        <asp:Label ID="lblTargetText" runat="server" Text='<%#Bind("targetText")%>'></asp:Label>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:CheckBoxField DataField="RuleModify" HeaderText="传附件" SortExpression="RuleModify">
                    <ItemStyle Width="40px" HorizontalAlign="Center" />
                </asp:CheckBoxField>
                <asp:CheckBoxField DataField="RuleModifyText" HeaderText="打印" SortExpression="RuleModifyText">
                    <HeaderStyle Font-Bold="False" />
                    <ItemStyle Width="30px" HorizontalAlign="Center" />
                </asp:CheckBoxField>
                <asp:TemplateField HeaderText="管理" ShowHeader="False">
                    <ItemTemplate>
                        <asp:LinkButton ID="lbtEdit" runat="server" CausesValidation="False" OnCommand="lbtEdit_Command"
                            Text="修改" CommandArgument='<%#Bind("Code")%>'></asp:LinkButton>                     
                    </ItemTemplate>
                    <HeaderStyle Font-Bold="False" />
                    <ItemStyle Width="30px" HorizontalAlign="Center" />
                </asp:TemplateField>
            </Columns>
            <HeaderStyle CssClass="grid_head" Font-Bold="True" />
            <RowStyle CssClass="grid_body" />
            <EditRowStyle CssClass="grid_foot" />
            <SelectedRowStyle CssClass="grid_foot" />
            <EmptyDataRowStyle CssClass="grid_foot" />
            <FooterStyle CssClass="grid_foot" />
            <AlternatingRowStyle CssClass="grid_even" />
        </asp:GridView>
        
        <asp:SqlDataSource ID="SqlDataSource0" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
            SelectCommand="SELECT [ParentId], [Code], [Name], [RuleWrite], [RuleWriteText], CONVERT(bit,ISNULL(RuleModify,0)) AS RuleModify, CONVERT(bit,ISNULL(RuleModifyText,0)) AS RuleModifyText, ISNULL([Target],'0000') AS Target, [Priority], [Url], [OrderNo], [Censor],[Comment],[ImageType] FROM [RenlaTia_AffairKind] WHERE Code = @Code ORDER BY [Code]"
            DeleteCommand="DELETE FROM [RenlaTia_AffairKind] WHERE [Code] LIKE @original_Code + '%'"
            InsertCommand="INSERT INTO [RenlaTia_AffairKind] ([ParentId], [Code], [Name], [Total], [RuleWrite], [RuleWriteText], [RuleModify], [RuleModifyText], [Target], [Priority], [Url], [OrderNo], [Censor], [Comment],[Image],[ImageType]) VALUES (@ParentId, @Code, @Name, @Total, @RuleWrite, @RuleWriteText, @RuleModify, @RuleModifyText, @Target, @Priority, @Url, @OrderNo, @Censor, @Comment,CASE WHEN @ImageType='' THEN NULL ELSE @Image END, CASE WHEN @ImageType='' THEN NULL ELSE @ImageType END)"
            UpdateCommand="UPDATE [RenlaTia_AffairKind] SET [Name] = @Name,[RuleWrite] = @RuleWrite,[RuleWriteText] = @RuleWriteText, [RuleModify] = @RuleModify, [RuleModifyText] = @RuleModifyText, [Target] = @Target,[Priority] = @Priority, [Url] = @Url, [OrderNo] = @OrderNo, [Censor] = @Censor, [Comment] = @Comment,  Image = CASE WHEN @ImageType='' THEN NULL ELSE ISNULL(@Image,Image) END, ImageType = CASE WHEN @ImageType='' THEN NULL ELSE ISNULL(@ImageType,ImageType) END WHERE [Code] = @original_Code"
            OldValuesParameterFormatString="original_{0}" OnInserting="SqlDataSource0_ImageData" OnUpdating="SqlDataSource0_ImageData">
            <DeleteParameters>
                <asp:Parameter Name="original_Code" />
            </DeleteParameters>
            <UpdateParameters>
                <asp:Parameter Name="Name" Type="String" />
                <asp:Parameter Name="RuleWrite" />
                <asp:Parameter Name="RuleWriteText" />
                <asp:Parameter Name="RuleModify" />
                <asp:Parameter Name="RuleModifyText" />
                <asp:Parameter Name="Target" />
                <asp:Parameter Name="Priority" Type="Int32" DefaultValue="0" />
                <asp:Parameter Name="Url" />
                <asp:Parameter Name="OrderNo" />
                <asp:Parameter Name="Censor" />
                <asp:Parameter Name="Comment" />
                <asp:Parameter Name="ImageType" />
                <asp:Parameter Name="original_Code" />
            </UpdateParameters>
            <InsertParameters>
                <asp:Parameter Name="ParentId" Type="Int32" />
                <asp:Parameter Name="Code" Type="String" />
                <asp:Parameter Name="Name" Type="String" />
                <asp:Parameter Name="Total" DefaultValue="" />
                <asp:Parameter Name="RuleWrite" />
                <asp:Parameter Name="RuleWriteText" />
                <asp:Parameter Name="RuleModify" />
                <asp:Parameter Name="RuleModifyText" />
                <asp:Parameter Name="Target" />
                <asp:Parameter Name="Priority" Type="Int32" DefaultValue="" />
                <asp:Parameter Name="Url" />
                <asp:Parameter Name="OrderNo" />
                <asp:Parameter Name="Censor" />
                <asp:Parameter Name="Comment" />
                <asp:Parameter Name="ImageType" />
            </InsertParameters>
            <SelectParameters>
                <asp:Parameter Name="Code" />
            </SelectParameters>
        </asp:SqlDataSource>
        <asp:FormView ID="FormView0" runat="server" CellPadding="0" DataKeyNames="Code"
            DataSourceID="SqlDataSource0" DefaultMode="Insert" Width="360px" ClientIDMode="Static" CssClass="modalPopup"
            Style="margin-left: -180px; margin-top: -125px;" OnItemDeleted="FormView0_ItemDeleted"
            OnItemInserting="FormView0_ItemInserting" OnItemUpdating="FormView0_ItemUpdating"
            OnItemInserted="FormView0_ItemInserted" OnItemUpdated="FormView0_ItemUpdated">
            <EditItemTemplate>
                <ol id="modalPopupTitle" class="ol">
                    <li>节点名称
                        <asp:TextBox ID="tbxName" runat="server" CssClass="border" Text='<%#Bind("Name")%>'
                            Width="77%"></asp:TextBox>
                        <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="tbxName"
                            ErrorMessage="*" ToolTip="*必须填写节点名称"></asp:RequiredFieldValidator>
                    </li>
                    <li>办理人员
                        <asp:TextBox ID="tbxWrite" runat="server" CssClass="border" Text='<%#Bind("RuleWriteText")%>'
                            Width="77%" BackColor="WhiteSmoke" EnableTheming="True" OnInit="Readonly_Init"></asp:TextBox>
                        <asp:HiddenField ID="hdfWrite" runat="server" Value='<%#Bind("RuleWrite")%>' />
                        <asp:ImageButton ID="ibtWrite" runat="server" CausesValidation="False" ImageUrl="~/Content/Images/web/icon16Select.png"
                            OnClientClick="parent.popup(window.frameElement.contentWindow,'选择办理人员','../../../com/SelectUserAffair.aspx',[this.id.replace('ibtWrite','hdfWrite'),this.id.replace('ibtWrite','tbxWrite')]);return false;"
                            ClientIDMode="Static" EnableViewState="False" />
                    </li>
                    <li>流转方式
                        <asp:ListBox ID="lbxPriority0" runat="server" CssClass="border" Width="22%" SelectedValue='<%#Bind("Priority")%>'>
                            <asp:ListItem Selected="True" Value="0">顺序执行</asp:ListItem>
                            <asp:ListItem Value="1">跳转执行</asp:ListItem>
                        </asp:ListBox>
                        <asp:ListBox ID="lbxTarget" runat="server" CssClass="border" DataTextField="Name"
                            DataValueField="Code" Width="55%" OnDataBound="lbxTarget_DataBound" SelectionMode="Multiple"
                            AppendDataBoundItems="True" ToolTip="最多选择5个节点"
                            DataSource='<%#RenlaTia.Lib.MyCode("RenlaTia_AffairKind", ddlKind.SelectedValue == "" ? "9999" : ddlKind.SelectedValue) %>'>
                            <asp:ListItem Value="0000">*转到下一节点</asp:ListItem>
                        </asp:ListBox>
                    </li>
                    <li>跳转条件
                        <asp:TextBox ID="tbxUrl" runat="server" CssClass="border" Text='<%#Bind("Url")%>'
                            Width="77%"></asp:TextBox>
                    </li>
                    <li>执行序号
                        <asp:TextBox ID="tbxOrderNo" runat="server" CssClass="border" Text='<%#Bind("OrderNo")%>'
                            Width="22%"></asp:TextBox>
                        <asp:CheckBox ID="cbxRuleModify" runat="server" Checked='<%#Bind("RuleModify")%>'
                            Text="传附件" Width="18%" />
                        <asp:CheckBox ID="cbxRuleModifyText" runat="server" Checked='<%#Bind("RuleModifyText")%>'
                            Text="打印" Width="18%" />
                        <asp:CheckBox ID="cbxCensor" runat="server" Checked='<%#Bind("Censor")%>' Text="生效 "
                            Width="18%" OnInit="cbxCensor_Init" />
                    <li><asp:Label ID="lblImage" runat="server" ToolTip='<%#Eval("ImageType")!=DBNull.Value?"<img src=../Seal.ashx?code="+Eval("Code")+">":"" %>' ForeColor='<%#Eval("ImageType")!=DBNull.Value?System.Drawing.Color.Blue:System.Drawing.Color.Black %>'>印章图片</asp:Label>
                        <asp:FileUpload ID="fupImage" runat="server" Width="62%" Accept="image/*" />
                        <asp:CheckBox ID="cbxImageEmpty" runat="server" Text="清除" Width="18%" ForeColor="Red" />
                    </li>
                    <li>提示信息
                        <asp:TextBox ID="tbxComment" runat="server" CssClass="border" Text='<%#Bind("Comment")%>'
                            TextMode="MultiLine" Width="76%"></asp:TextBox>
                    </li>
                </ol>
                <dl class="dl form_foot clear">
                    <dt class="pct45">&nbsp;</dt>
                    <dt><asp:Button ID="btnSave" runat="server" CausesValidation="True" CommandName="Update"
                            Text=" 保 存 " /></dt>
                    <dd><asp:LinkButton ID="lbtDelete" runat="server" CausesValidation="False" CommandName="Delete"
                            ForeColor="Red" Text="删除节点" OnClientClick="return confirm('您确定要删除当前节点吗？');" Visible='<%#Eval("ParentId").ToString()=="0"?false:true%>'></asp:LinkButton></dd>
                </dl>
            </EditItemTemplate>
            <InsertItemTemplate>
                <ol id="modalPopupTitle" class="ol">
                    <li>节点名称
                        <asp:TextBox ID="tbxName" runat="server" CssClass="border" Text='<%#Bind("Name")%>'
                            Width="77%"></asp:TextBox>
                        <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="tbxName"
                            ErrorMessage="*" ToolTip="*必须填写节点名称"></asp:RequiredFieldValidator>
                    </li>
                    <li>办理人员
                        <asp:TextBox ID="tbxWrite" runat="server" CssClass="border" Text='<%#Bind("RuleWriteText")%>'
                            Width="77%" BackColor="WhiteSmoke" EnableTheming="True" OnInit="Readonly_Init"></asp:TextBox>
                        <asp:HiddenField ID="hdfWrite" runat="server" Value='<%#Bind("RuleWrite")%>' />
                        <asp:ImageButton ID="ibtWrite" runat="server" CausesValidation="False" ImageUrl="~/Content/Images/web/icon16Select.png"
                            OnClientClick="parent.popup(window.frameElement.contentWindow,'选择办理人员','../../../com/SelectUserAffair.aspx',[this.id.replace('ibtWrite','hdfWrite'),this.id.replace('ibtWrite','tbxWrite')]);return false;"
                            ClientIDMode="Static" EnableViewState="False" />
                    </li>
                    <li>流转方式
                        <asp:ListBox ID="lbxPriority0" runat="server" CssClass="border" 
                             Width="22%" SelectedValue='<%#Bind("Priority")%>'>
                            <asp:ListItem Value="0" Selected="True">顺序执行</asp:ListItem>
                            <asp:ListItem Value="1">跳转执行</asp:ListItem>
                        </asp:ListBox>
                        <asp:ListBox ID="lbxTarget" runat="server" CssClass="border" DataTextField="Name"
                            DataValueField="Code" Width="55%" SelectionMode="Multiple"
                            AppendDataBoundItems="True" ToolTip="最多选择5个节点"
                            DataSource='<%#RenlaTia.Lib.MyCode("RenlaTia_AffairKind", ddlKind.SelectedValue == "" ? "9999" : ddlKind.SelectedValue) %>'>
                            <asp:ListItem Value="0000" Selected="True">*转到下一节点</asp:ListItem>
                        </asp:ListBox>
                    </li>
                    <li>跳转条件
                        <asp:TextBox ID="tbxUrl" runat="server" CssClass="border" Text='<%#Bind("Url")%>'
                            Width="77%"></asp:TextBox>
                    </li>
                    <li>执行序号
                        <asp:TextBox ID="tbxOrderNo" runat="server" CssClass="border" Text='<%#Bind("OrderNo")%>'
                            Width="22%"></asp:TextBox>
                        <asp:CheckBox ID="cbxRuleModify" runat="server" Checked='<%#Bind("RuleModify")%>'
                            Text="传附件" Width="18%" />
                        <asp:CheckBox ID="cbxRuleModifyText" runat="server" Checked='<%#Bind("RuleModifyText")%>'
                            Text="打印" Width="18%" />
                        <asp:CheckBox ID="cbxCensor" runat="server" Checked='<%#Bind("Censor")%>' Text="生效 "
                            Width="18%" OnInit="cbxCensor_Init" />
                    <li>印章图片
                        <asp:FileUpload ID="fupImage" runat="server" Width="62%" Accept="image/*" />
                        <asp:CheckBox ID="cbxImageEmpty" runat="server" Text="清除" Width="18%" ForeColor="Red" />
                    </li>
                    <li>提示信息
                        <asp:TextBox ID="tbxComment" runat="server" CssClass="border" Text='<%#Bind("Comment")%>'
                            TextMode="MultiLine" Width="76%"></asp:TextBox>
                    </li>
                </ol>
                <dl class="dl form_foot clear">
                    <dt class="pct45">&nbsp;</dt>
                    <dt><asp:Button ID="btnSave" runat="server" CausesValidation="True" CommandName="Insert"
                            Text=" 保 存 " /></dt>
                    <dd></dd>
                </dl>
            </InsertItemTemplate>
        </asp:FormView>
        <%-- 更新表单信息 --%>
        <asp:SqlDataSource ID="sdsForm" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
            SelectCommand="SELECT [Code], [Name],[Memo], [RuleList], [RuleListText] FROM [RenlaTia_AffairKind] WHERE Code = @Code ORDER BY [Code]"
            UpdateCommand="UPDATE [RenlaTia_AffairKind] SET [Memo] = @Memo,  RuleList = @RuleList,RuleListText = @RuleListText WHERE [Code] = @original_Code"
            OldValuesParameterFormatString="original_{0}" >
            <SelectParameters>
                <asp:ControlParameter ControlId="ddlKind" Name="Code" PropertyName="SelectedValue" />
            </SelectParameters>
            <DeleteParameters>
                <asp:Parameter Name="original_Code" />
            </DeleteParameters>
            <UpdateParameters>
                <asp:Parameter Name="Memo" />
                <asp:Parameter Name="RuleList" />
                <asp:Parameter Name="RuleListText" />
                <asp:Parameter Name="original_Code" />
            </UpdateParameters>
        </asp:SqlDataSource>
        <asp:FormView ID="fmvForm" runat="server" CellPadding="0" ClientIDMode="Static"
            DataKeyNames="Code" DataSourceID="sdsForm" DefaultMode="Edit" Visible="False"
            Width="740px" CssClass="modalPopup" Style="margin-left: -370px; margin-top: -250px;"
            >
            <EditItemTemplate>
                <dl id="modalPopupTitle" class="modalPopupTitle">
                    <dt>设置表单：<asp:Label ID="lblName" runat="server" Text='<%#Bind("Name")%>'></asp:Label></dt>
                    <dd class="modalPopupClose" onclick="$('#fmvForm').hide();"></dd>
                </dl>
                <asp:TextBox ID="tbxMemo" runat="server" ClientIDMode="Static" Text='<%#Bind("Memo")%>' TextMode="MultiLine"
                    Width="99.8%" Height="350px"></asp:TextBox>
                <div class="tip">
                    <asp:Literal ID="ltlTip" runat="server" Text="<b>表单项生成规则：</b>表格空单元格生成选填文本框，{}及{ }生成选填和必填文本区，{A,B,C}生成下拉列表框；{}中二位数字及其他字符生成文本框的初始值。<b>有效性验证规则：</b>必填且验证类型 {0}文本，{1}数值，{2}数字，{3}日期，{4}选填日期，{5}日期时间，{6}电话，{7}图片；自动填写 {8}姓名，{9}部门。"></asp:Literal>
                </div>
                <ul class="ul">
                    <li class="li">
                        自动编号 <asp:TextBox ID="tbxRuleList" runat="server" Width="40%" CssClass="border" Text='<%#Bind("RuleList")%>'></asp:TextBox>&nbsp;
                        编号前缀 <asp:TextBox ID="tbxRuleListText" runat="server" CssClass="border" Text='<%#Bind("RuleListText")%>' Width="40%"></asp:TextBox>
                    </li>
                    <li class="form_foot aligncenter">
                        <asp:Button ID="btnSave" runat="server" CausesValidation="false" CommandName="Update" Text=" 保 存 " />
                    </li>
                </ul>
            </EditItemTemplate>
        </asp:FormView>
    </form>
</body>
</html>
