<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Kind.aspx.cs" Inherits="RenlaTia.App.OA.Report.Admin.Kind" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
            SelectCommand="SELECT Code, Name FROM RenlaTia_ReportKind WHERE Name LIKE '%' + @Name + '%' ORDER BY Code"
            CancelSelectOnNullParameter="False" OnSelected="SqlDataSource1_Selected">
            <SelectParameters>
                <asp:ControlParameter ControlID="tbxKeyword" Name="Name" PropertyName="Text" ConvertEmptyStringToNull="False" />
            </SelectParameters>
        </asp:SqlDataSource>
        <asp:Label ID="lblTotal" runat="server"></asp:Label>
        <asp:LinkButton ID="lbtNew" runat="server" CausesValidation="False" OnCommand="lbtNew_Command">新建模板</asp:LinkButton>
        <asp:Label ID="lblKeyword" runat="server" Text="模板名称："></asp:Label>
        <asp:TextBox ID="tbxKeyword" runat="server"></asp:TextBox>
        <asp:Button ID="btnSearch" runat="server" Text="搜索" CausesValidation="False" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataSourceID="SqlDataSource1">
            <Columns>
                <asp:BoundField DataField="Code" HeaderText="代码" />
                <asp:BoundField DataField="Name" HeaderText="名称" />
                <asp:TemplateField HeaderText="管理">
                    <ItemTemplate>
                        <asp:LinkButton ID="lbtEdit" runat="server" CausesValidation="False" OnCommand="lbtEdit_Command"
                            Text="修改" CommandArgument='<%#Eval("Code")%>'></asp:LinkButton>
                    </ItemTemplate>
                </asp:TemplateField>
            </Columns>
        </asp:GridView>
        <asp:SqlDataSource ID="SqlDataSource0" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
            SelectCommand="SELECT ParentId, Code, Name, Comment FROM RenlaTia_ReportKind WHERE Code = @Code"
            InsertCommand="INSERT INTO RenlaTia_ReportKind (ParentId, Code, Name, Comment) VALUES (@ParentId, @Code, @Name, @Comment)"
            UpdateCommand="UPDATE RenlaTia_ReportKind SET Name = @Name, Comment = @Comment WHERE Code = @original_Code"
            DeleteCommand="DELETE FROM RenlaTia_ReportKind WHERE Code = @original_Code"
            OldValuesParameterFormatString="original_{0}">
            <SelectParameters>
                <asp:Parameter Name="Code" />
            </SelectParameters>
            <InsertParameters>
                <asp:Parameter Name="ParentId" Type="Int32" />
                <asp:Parameter Name="Code" />
                <asp:Parameter Name="Name" />
                <asp:Parameter Name="Comment" />
            </InsertParameters>
            <UpdateParameters>
                <asp:Parameter Name="Name" />
                <asp:Parameter Name="Comment" />
                <asp:Parameter Name="original_Code" />
            </UpdateParameters>
            <DeleteParameters>
                <asp:Parameter Name="original_Code" />
            </DeleteParameters>
        </asp:SqlDataSource>
        <asp:FormView ID="FormView0" runat="server" DataKeyNames="Code,Name" DataSourceID="SqlDataSource0"
            DefaultMode="Insert" ClientIDMode="Static" OnItemInserting="FormView0_ItemInserting"
            OnItemInserted="FormView0_ItemInserted" OnItemUpdated="FormView0_ItemUpdated" OnItemDeleted="FormView0_ItemDeleted">
            <EditItemTemplate>
                模板代码 <asp:TextBox ID="CodeTextBox" runat="server" Text='<%#Eval("Code")%>' OnInit="Readonly_Init"></asp:TextBox>
                模板名称 <asp:TextBox ID="NameTextBox" runat="server" Text='<%#Bind("Name")%>' OnInit="NameTextBox_Init"></asp:TextBox>
                <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="NameTextBox" ErrorMessage="*"></asp:RequiredFieldValidator>
                模板内容 <asp:TextBox ID="CommentTextBox" runat="server" Text='<%#Bind("Comment")%>' TextMode="MultiLine"></asp:TextBox>
                <asp:Button ID="btnSave" runat="server" CommandName="Update" Text="保存" />
                <asp:LinkButton ID="lbtDelete" runat="server" CausesValidation="False" CommandName="Delete" Text="删除模板"
                    OnClientClick="return confirm('您确定要删除当前模板吗？');"></asp:LinkButton>
            </EditItemTemplate>
            <InsertItemTemplate>
                模板名称 <asp:TextBox ID="NameTextBox" runat="server" Text='<%#Bind("Name")%>' OnInit="NameTextBox_Init"></asp:TextBox>
                <asp:RequiredFieldValidator ID="rfvName" runat="server" ControlToValidate="NameTextBox" ErrorMessage="*"></asp:RequiredFieldValidator>
                模板内容 <asp:TextBox ID="CommentTextBox" runat="server" Text='<%#Bind("Comment")%>' TextMode="MultiLine"></asp:TextBox>
                <asp:Button ID="btnSave" runat="server" CommandName="Insert" Text="保存" />
            </InsertItemTemplate>
        </asp:FormView>
    </form>
</body>
</html>
