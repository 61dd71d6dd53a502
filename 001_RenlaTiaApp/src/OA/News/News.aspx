<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="News.aspx.cs" Inherits="RenlaTia.App.OA.News.News" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <ul id="list"></ul>
    </form>
    <script type="text/javascript" src="../../Scripts/WebLib.min.js"></script>
    <script type="text/javascript">
        listLatest("list", function (e) { return "Img.ashx?id=" + e.Id + "&fid=0"; });
    </script>
</body>
</html>
