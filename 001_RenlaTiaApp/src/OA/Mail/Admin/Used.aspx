<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Used.aspx.cs" Inherits="RenlaTia.App.OA.Mail.Admin.Used" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Label ID="lblTotal" runat="server" />
        <asp:Label ID="lblTotals" runat="server" />
        <asp:Literal ID="Literal1" runat="server" />
        <asp:TextBox ID="tbxKeyword" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="搜索" />
        <asp:GridView ID="GridView1" runat="server" AllowSorting="True" OnSorting="GridView1_Sorting" OnRowDataBound="GridView1_RowDataBound" />
    </form>
</body>
</html>
