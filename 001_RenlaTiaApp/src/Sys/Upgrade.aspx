<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Upgrade.aspx.cs" Inherits="RenlaTia.App.Sys.Upgrade" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>系统升级</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Menu ID="Menu1" runat="server" Orientation="Horizontal" OnMenuItemClick="Menu1_MenuItemClick">
            <Items>
                <asp:MenuItem Text="软件注册" Value="0" Selected="true" />
                <asp:MenuItem Text="升级包" Value="1" />
            </Items>
        </asp:Menu>
        <asp:MultiView ID="MultiView1" runat="server" ActiveViewIndex="0">
            <asp:View ID="View1" runat="server">
                <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:ConnWeb %>"
                    SelectCommand="SELECT Id, ProductCode, ProductName, RegName, Licenses, ExpiredDate, Upgrade FROM system_Licenses ORDER BY Id"
                    DeleteCommand="DELETE FROM system_Licenses WHERE Id = @Id">
                    <DeleteParameters><asp:Parameter Name="Id" Type="Int32" /></DeleteParameters>
                </asp:SqlDataSource>
                产品：<asp:DropDownList ID="ddlProductCode" runat="server" DataSourceID="SqlDataSource2" DataTextField="ProductName" DataValueField="ProductCode" />
                用户数：<asp:DropDownList ID="ddlLicenses" runat="server">
                    <asp:ListItem Value="10" /><asp:ListItem Value="50" /><asp:ListItem Value="100" /><asp:ListItem Text="其他" Value="0" />
                </asp:DropDownList>
                <asp:TextBox ID="tbxLicenses" runat="server" />
                <asp:RegularExpressionValidator ID="RegularExpressionValidator3" runat="server" ControlToValidate="tbxLicenses" ValidationExpression="\d*" ErrorMessage="*" />
                到期日：<asp:TextBox ID="tbxExpiredDate" runat="server" />
                注册名：<asp:TextBox ID="tbxRegName" runat="server" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator15" runat="server" ControlToValidate="tbxRegName" ErrorMessage="*" />
                注册码：<asp:TextBox ID="tbxRegCode" runat="server" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator14" runat="server" ControlToValidate="tbxRegCode" ErrorMessage="*" />
                <asp:Button ID="btnRegSoft" runat="server" Text="注册" OnClick="btnRegSoft_Click" />
                <asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource2" DataKeyNames="Id,ProductCode" AutoGenerateColumns="false" OnRowDeleted="GridView1_RowDeleted">
                    <Columns>
                        <asp:BoundField DataField="ProductName" HeaderText="产品" />
                        <asp:BoundField DataField="RegName" HeaderText="注册名" />
                        <asp:BoundField DataField="Licenses" HeaderText="用户数" />
                        <asp:BoundField DataField="ExpiredDate" HeaderText="到期日" />
                        <asp:TemplateField HeaderText="升级">
                            <ItemTemplate>
                                <asp:CheckBox ID="cbxUpgrade" runat="server" AutoPostBack="true" Checked='<%# Eval("Upgrade") %>' OnCheckedChanged="cbxUpgrade_CheckedChanged" />
                            </ItemTemplate>
                        </asp:TemplateField>
                        <asp:CommandField ShowDeleteButton="true" />
                    </Columns>
                </asp:GridView>
            </asp:View>
            <asp:View ID="View2" runat="server">
                <asp:SqlDataSource ID="SqlDataSource3" runat="server" ConnectionString="<%$ ConnectionStrings:ConnWeb %>"
                    SelectCommand="SELECT Version FROM system_Upgrade ORDER BY Version DESC" />
                版本：<asp:DropDownList ID="DropDownList1" runat="server" DataSourceID="SqlDataSource3" DataTextField="Version" DataValueField="Version"
                    AutoPostBack="true" OnDataBound="DropDownList1_DataBound" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" />
                数据库：<asp:DropDownList ID="ddlConnStr" runat="server" />
                <asp:Label ID="db_Path" runat="server" />
                <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnWeb %>" OnInserted="SqlDataSource1_Inserted"
                    SelectCommand="SELECT Id, Version, ReleaseDate, UpdateDataBase FROM system_Upgrade WHERE Version = @Version"
                    InsertCommand="INSERT INTO system_Upgrade (Version, ReleaseDate, UpdateDataBase) VALUES (@Version, @ReleaseDate, @UpdateDataBase)"
                    UpdateCommand="UPDATE system_Upgrade SET Version = @Version, ReleaseDate = @ReleaseDate, UpdateDataBase = @UpdateDataBase WHERE Id = @Id"
                    DeleteCommand="DELETE FROM system_Upgrade WHERE Id = @Id">
                    <SelectParameters><asp:ControlParameter Name="Version" ControlID="DropDownList1" PropertyName="SelectedValue" ConvertEmptyStringToNull="false" /></SelectParameters>
                    <InsertParameters><asp:Parameter Name="Version" /><asp:Parameter Name="ReleaseDate" Type="DateTime" /><asp:Parameter Name="UpdateDataBase" /></InsertParameters>
                    <UpdateParameters><asp:Parameter Name="Version" /><asp:Parameter Name="ReleaseDate" Type="DateTime" /><asp:Parameter Name="UpdateDataBase" /><asp:Parameter Name="Id" Type="Int32" /></UpdateParameters>
                    <DeleteParameters><asp:Parameter Name="Id" Type="Int32" /></DeleteParameters>
                </asp:SqlDataSource>
                <asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="Id"
                    OnItemInserted="FormView1_ItemInserted" OnItemUpdated="FormView1_ItemUpdated" OnItemDeleted="FormView1_ItemDeleted">
                    <ItemTemplate>
                        <%# Eval("Version") %> <%# Eval("ReleaseDate", "{0:yyyy-MM-dd}") %>
                        <asp:TextBox ID="UpdateDataBaseTextBox" runat="server" TextMode="MultiLine" ReadOnly="true" Text='<%# Eval("UpdateDataBase") %>' />
                        <asp:Button ID="btnRun" runat="server" Text="执行" OnClick="btnRun_Click" />
                        <asp:LinkButton ID="EditButton" runat="server" CommandName="Edit" Text="修改" />
                        <asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete" Text="删除" />
                        <asp:LinkButton ID="NewButton" runat="server" CommandName="New" Text="新建" />
                    </ItemTemplate>
                    <EmptyDataTemplate>
                        <asp:LinkButton ID="NewButton" runat="server" CommandName="New" Text="新建" />
                    </EmptyDataTemplate>
                    <EditItemTemplate>
                        <asp:TextBox ID="VersionTextBox" runat="server" Text='<%# Bind("Version") %>' />
                        <asp:TextBox ID="ReleaseDateTextBox" runat="server" Text='<%# Bind("ReleaseDate", "{0:yyyy-MM-dd}") %>' />
                        <asp:TextBox ID="UpdateDataBaseTextBox" runat="server" TextMode="MultiLine" Text='<%# Bind("UpdateDataBase") %>' />
                        <asp:LinkButton ID="UpdateButton" runat="server" CommandName="Update" Text="保存" />
                        <asp:LinkButton ID="CancelButton" runat="server" CommandName="Cancel" Text="取消" />
                    </EditItemTemplate>
                    <InsertItemTemplate>
                        <asp:TextBox ID="VersionTextBox" runat="server" Text='<%# Bind("Version") %>' />
                        <asp:TextBox ID="ReleaseDateTextBox" runat="server" Text='<%# Bind("ReleaseDate") %>' OnInit="ReleaseDateTextBox_Init" />
                        <asp:TextBox ID="UpdateDataBaseTextBox" runat="server" TextMode="MultiLine" Text='<%# Bind("UpdateDataBase") %>' />
                        <asp:LinkButton ID="InsertButton" runat="server" CommandName="Insert" Text="保存" />
                        <asp:LinkButton ID="CancelButton" runat="server" CommandName="Cancel" Text="取消" />
                    </InsertItemTemplate>
                </asp:FormView>
            </asp:View>
        </asp:MultiView>
    </form>
</body>
</html>
