<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="View.aspx.cs" Inherits="RenlaTia.App.OA.Files.View" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
            SelectCommand="SELECT RenlaTia_File.Id, RenlaTia_File.File0Name, RenlaTia_File.File0Size, RenlaTia_File.AddresserText, RenlaTia_File.SendTime FROM RenlaTia_File INNER JOIN RenlaTia_FileKind ON RenlaTia_File.Kind = RenlaTia_FileKind.Code WHERE RenlaTia_File.File0Name IS NOT NULL AND RenlaTia_File.Kind = @Kind AND RenlaTia_File.File0Name LIKE '%' + @Keyword + '%'"
            DeleteCommand="DELETE FROM RenlaTia_File WHERE Id = @original_Id"
            InsertCommand="INSERT INTO RenlaTia_File (Kind, Addresser, AddresserText, File0, File0Name, File0Type, File0Size, Censor) SELECT @Kind, Addresser, AddresserText, File0, File0Name, File0Type, File0Size, 0 FROM RenlaTia_File WHERE Id = @original_Id"
            OldValuesParameterFormatString="original_{0}" CancelSelectOnNullParameter="False"
            OnInit="SqlDataSource1_Init" OnSelected="SqlDataSource1_Selected">
            <SelectParameters>
                <asp:ControlParameter ControlID="hdfKind" Name="Kind" PropertyName="Value" ConvertEmptyStringToNull="False" />
                <asp:ControlParameter ControlID="tbx_Keyword" Name="Keyword" PropertyName="Text" ConvertEmptyStringToNull="False" />
            </SelectParameters>
            <DeleteParameters>
                <asp:Parameter Name="original_Id" Type="Int32" />
            </DeleteParameters>
            <InsertParameters>
                <asp:Parameter Name="original_Id" Type="Int32" />
                <asp:Parameter Name="Kind" />
            </InsertParameters>
        </asp:SqlDataSource>
        <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
            SelectCommand="SELECT Code, Name FROM RenlaTia_FileKind ORDER BY RuleManage, OrderNo, Code"></asp:SqlDataSource>
        <asp:TreeView ID="TreeView1" runat="server" OnSelectedNodeChanged="TreeView1_SelectedNodeChanged" OnTreeNodePopulate="TreeView1_TreeNodePopulate">
            <Nodes>
                <asp:TreeNode Text="文件柜" Value=""></asp:TreeNode>
            </Nodes>
        </asp:TreeView>
        <asp:HiddenField ID="hdfKind" runat="server" />
        <asp:Label ID="lbl_Total" runat="server"></asp:Label>
        <asp:TextBox ID="tbx_Keyword" runat="server"></asp:TextBox>
        <asp:Button ID="btnSearch" runat="server" Text="搜索" />
        <asp:DropDownList ID="ddlCopy" runat="server" AutoPostBack="True" AppendDataBoundItems="True" DataSourceID="SqlDataSource2"
            DataTextField="Name" DataValueField="Code" OnSelectedIndexChanged="ddlCopy_SelectedIndexChanged">
            <asp:ListItem Value="">复制到</asp:ListItem>
        </asp:DropDownList>
        <asp:Panel ID="Panel" runat="server">
            <asp:TextBox ID="tbxFile" runat="server" OnInit="tbxFile_Init"></asp:TextBox>
        </asp:Panel>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataSourceID="SqlDataSource1" DataKeyNames="Id,File0Name"
            AllowPaging="True" PageSize="20" OnDataBound="GridView1_DataBound" OnRowDeleted="GridView1_RowDeleted">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:CheckBox ID="cbxCheck" runat="server" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:HyperLinkField DataTextField="File0Name" DataNavigateUrlFields="Id" DataNavigateUrlFormatString="File.ashx?id={0}" HeaderText="文件" />
                <asp:BoundField DataField="File0Size" HeaderText="大小" />
                <asp:BoundField DataField="AddresserText" HeaderText="上传人" />
                <asp:BoundField DataField="SendTime" HeaderText="时间" />
                <asp:CommandField ShowDeleteButton="True" />
            </Columns>
            <PagerTemplate>
                <asp:DropDownList ID="ddlPageSize" runat="server" AutoPostBack="True" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged"
                    SelectedValue='<%#((GridView)Container.NamingContainer).PageSize %>'>
                    <asp:ListItem Value="10">每页10条</asp:ListItem>
                    <asp:ListItem Value="20">每页20条</asp:ListItem>
                    <asp:ListItem Value="50">每页50条</asp:ListItem>
                </asp:DropDownList>
                <asp:DropDownList ID="ddlPageIndex" runat="server" AutoPostBack="True" OnInit="ddlPageIndex_Init"
                    OnSelectedIndexChanged="ddlPageIndex_SelectedIndexChanged"
                    SelectedValue='<%#((GridView)Container.NamingContainer).PageIndex %>'>
                </asp:DropDownList>
            </PagerTemplate>
        </asp:GridView>
    </form>
</body>
</html>
