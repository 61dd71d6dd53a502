<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="View.aspx.cs" Inherits="RenlaTia.App.OA.Archive.View" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
    <script src="../../Scripts/WebLib.min.js" type="text/javascript"></script>
    <script type="text/javascript">
        function upload(input) {
            postFiles("Upload.ashx", { kind: document.getElementById("hdfKind").value }, input.files, function (r) {
                if (!showError(r)) document.getElementById("btnSearch").click();
            });
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
            SelectCommand="SELECT RenlaTia_Archive.Id, RenlaTia_Archive.File0Name, RenlaTia_Archive.File0Size, RenlaTia_Archive.AddresserText, RenlaTia_Archive.SendTime FROM RenlaTia_Archive INNER JOIN RenlaTia_ArchiveKind ON RenlaTia_Archive.Kind = RenlaTia_ArchiveKind.Code WHERE RenlaTia_Archive.File0Name IS NOT NULL AND RenlaTia_Archive.Kind = @Kind AND RenlaTia_Archive.File0Name LIKE '%' + @Keyword + '%'"
            DeleteCommand="DELETE FROM RenlaTia_Archive WHERE Id = @original_Id"
            InsertCommand="INSERT INTO RenlaTia_Archive (Kind, Addresser, AddresserText, File0, File0Name, File0Type, File0Size, Censor) SELECT @Kind, Addresser, AddresserText, File0, File0Name, File0Type, File0Size, 0 FROM RenlaTia_Archive WHERE Id = @original_Id"
            OldValuesParameterFormatString="original_{0}" CancelSelectOnNullParameter="False"
            OnInit="SqlDataSource1_Init" OnSelected="SqlDataSource1_Selected" EnableViewState="False">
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
            SelectCommand="SELECT Code, Name FROM RenlaTia_ArchiveKind WHERE Censor = 1 ORDER BY Code"></asp:SqlDataSource>
        <asp:TreeView ID="TreeView1" runat="server" OnSelectedNodeChanged="TreeView1_SelectedNodeChanged">
            <Nodes>
                <asp:TreeNode Text="档案" Value=""></asp:TreeNode>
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
            <input type="file" multiple="multiple" onchange="upload(this)" />
            <a href="#" onclick="location.href = 'Post.aspx?Kind=' + document.getElementById('hdfKind').value; return false;">新建文档</a>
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
