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
        var timestamp = "";
        function list() {
            pageMethod("getList", { timestamp: timestamp }, function (r) {
                if (showError(r)) return;
                var ul = document.getElementById("list");
                r.data.slice().reverse().forEach(function (e) {
                    var li = ul.insertBefore(document.createElement("li"), ul.firstChild), a = li.appendChild(document.createElement("a"));
                    a.href = "Work.aspx?id=" + e.Id;
                    a.textContent = e.Subject;
                    li.appendChild(document.createTextNode(" " + e.AddresserText + " " + e.SendTime));
                });
                if (r.data.length) timestamp = r.data[0].timestamp;
            });
        }
        list();
        setInterval(list, 60000);
    </script>
</body>
</html>
