<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Post.aspx.cs" Inherits="RenlaTia.App.OA.Archive.Post" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:TextBox ID="tbxSubject" runat="server"></asp:TextBox>
        <asp:LinkButton ID="lbtSaveAs" runat="server">另存为</asp:LinkButton>
        <asp:Button ID="btnSave" runat="server" Text="保存" />
        <asp:HiddenField ID="hdfKind" runat="server" />
        <asp:HiddenField ID="hdfId" runat="server" />
    </form>
</body>
</html>
