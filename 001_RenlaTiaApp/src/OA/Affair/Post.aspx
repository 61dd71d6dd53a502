<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Post.aspx.cs" Inherits="RenlaTia.App.OA.Affair.Post" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hdfGuid" runat="server" OnInit="guid_Init" />
    </form>
</body>
</html>
