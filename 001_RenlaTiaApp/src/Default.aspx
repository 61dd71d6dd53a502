<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="RenlaTia.App.Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title><%= Application["AppTitle"] %></title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
