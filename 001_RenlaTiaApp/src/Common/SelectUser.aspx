<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SelectUser.aspx.cs" Inherits="RenlaTia.App.Common.SelectUser" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div>
            <asp:DropDownList ID="ddl_Expand" runat="server" AutoPostBack="True" OnSelectedIndexChanged="ddl_Expand_SelectedIndexChanged">
                <asp:ListItem Value="">展开</asp:ListItem>
                <asp:ListItem Value="-1">全部展开</asp:ListItem>
                <asp:ListItem Value="0">全部折叠</asp:ListItem>
            </asp:DropDownList>
            <asp:TextBox ID="tbx_Keyword" runat="server" />
            <asp:Button ID="btnSearch" runat="server" Text="搜索" OnClick="btn_Search_Click" />
        </div>
        <asp:TreeView ID="TreeView1" runat="server" ShowCheckBoxes="Leaf" EnableClientScript="false" OnTreeNodePopulate="TreeView1_TreeNodePopulate">
            <Nodes>
                <asp:TreeNode Text="人员" Value="0000" SelectAction="None" ShowCheckBox="false" />
                <asp:TreeNode Text="组织机构" Value="*" SelectAction="Expand" />
            </Nodes>
        </asp:TreeView>
        <div>
            <asp:Button ID="btn_Ok" runat="server" Text="确定" OnClick="btn_Save_Click" />
            <asp:Button ID="btn_Clear" runat="server" Text="清除" />
        </div>
    </form>
</body>
</html>
