<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Report.aspx.cs" Inherits="RenlaTia.App.OA.Report.Report" %>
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
        listLatest("list", function (e) { return "Work.aspx?id=" + e.Id; });
    </script>
</body>
</html>
