<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SelectFile.aspx.cs" Inherits="RenlaTia.App.Common.SelectFile" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="UserName" runat="server" OnInit="UserName_Init" />
        <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
            SelectCommand="SELECT Code, Name FROM RenlaTia_FileKind WHERE ',' + ISNULL(RuleRead,'') + ',' LIKE '%,' + @UserName + ',%' OR ',' + ISNULL(RuleWrite,'') + ',' LIKE '%,' + @UserName + ',%' ORDER BY OrderNo, Code">
            <SelectParameters>
                <asp:ControlParameter ControlID="UserName" Name="UserName" PropertyName="Value" />
            </SelectParameters>
        </asp:SqlDataSource>
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>" CancelSelectOnNullParameter="False"
            SelectCommand="SELECT RenlaTia_File.Id, RenlaTia_File.File0Name, RenlaTia_File.File0Size, RenlaTia_File.AddresserText, RenlaTia_File.SendTime, RenlaTia_FileKind.Name AS KindName FROM RenlaTia_File INNER JOIN RenlaTia_FileKind ON RenlaTia_File.Kind = RenlaTia_FileKind.Code WHERE RenlaTia_File.File0Name IS NOT NULL AND RenlaTia_File.Kind LIKE @Kind + '%' AND RenlaTia_File.File0Name LIKE '%' + @Keyword + '%' AND (',' + ISNULL(RenlaTia_FileKind.RuleRead,'') + ',' LIKE '%,' + @UserName + ',%' OR ',' + ISNULL(RenlaTia_FileKind.RuleWrite,'') + ',' LIKE '%,' + @UserName + ',%') ORDER BY RenlaTia_File.SendTime DESC">
            <SelectParameters>
                <asp:ControlParameter ControlID="ddl_Kind" Name="Kind" PropertyName="SelectedValue" ConvertEmptyStringToNull="False" />
                <asp:ControlParameter ControlID="tbx_Keyword" Name="Keyword" PropertyName="Text" ConvertEmptyStringToNull="False" />
                <asp:ControlParameter ControlID="UserName" Name="UserName" PropertyName="Value" />
            </SelectParameters>
        </asp:SqlDataSource>
        <div>
            <asp:DropDownList ID="ddl_Kind" runat="server" DataSourceID="SqlDataSource2" DataTextField="Name" DataValueField="Code"
                AppendDataBoundItems="True" AutoPostBack="True" OnInit="ddl_Kind_Init" OnSelectedIndexChanged="ddl_Kind_SelectedIndexChanged">
                <asp:ListItem Value="">全部</asp:ListItem>
            </asp:DropDownList>
            <asp:TextBox ID="tbx_Keyword" runat="server" />
            <asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btn_Search_Click" />
        </div>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataSourceID="SqlDataSource1" DataKeyNames="Id" OnRowDataBound="GridView1_RowDataBound">
            <Columns>
                <asp:TemplateField HeaderText="文件">
                    <ItemTemplate>
                        <a href="#" onclick='<%# "parent.parent.popup(new Array(\"" + HttpUtility.JavaScriptStringEncode(Request.QueryString["frm"]) + "\",\"" + Eval("Id") + "\",\"" + HttpUtility.JavaScriptStringEncode(Eval("File0Name").ToString()) + "\"));return false;" %>'><%# HttpUtility.HtmlEncode(Eval("File0Name")) %></a>
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:BoundField DataField="File0Size" HeaderText="大小" />
                <asp:BoundField DataField="KindName" HeaderText="文件夹" />
                <asp:BoundField DataField="AddresserText" HeaderText="上传人" />
                <asp:BoundField DataField="SendTime" HeaderText="时间" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
