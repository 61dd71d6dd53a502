<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Work.aspx.cs" Inherits="RenlaTia.App.OA.Report.Work" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <h3 id="subject"></h3>
        <p id="info"></p>
        <table id="entries" border="1"></table>
        <p id="fields"></p>
        <input type="button" value="保存" onclick="save();" />
    </form>
    <script type="text/javascript" src="../../Scripts/WebLib.min.js"></script>
    <script type="text/javascript">
        var id = new URLSearchParams(location.search).get("id"), me = "<%=User.Identity.Name%>", labels = [], memo0 = "";
        function show() {
            pageMethod("getData", { id: id }, function (r) {
                if (showError(r)) return;
                var d = r.data, t = document.getElementById("entries"), f = document.getElementById("fields"), mine = null;
                document.getElementById("subject").textContent = d.subject;
                document.getElementById("info").textContent = d.addresserText + " " + d.sendTime + " 回复期限 " + d.revertTime;
                try { labels = JSON.parse(d.body); } catch (e) { labels = null; }
                if (!Array.isArray(labels)) labels = [d.body];
                t.innerHTML = f.innerHTML = "";
                [["时间", "用户", "姓名"].concat(labels)].concat(d.memo).forEach(function (e) {
                    var row = t.insertRow(-1);
                    e.forEach(function (v) { row.insertCell(-1).textContent = v; });
                    if (e[1] == me) mine = e;
                });
                memo0 = mine ? JSON.stringify(mine) : "";
                labels.forEach(function (l, i) {
                    f.appendChild(document.createTextNode(l));
                    var a = f.appendChild(document.createElement("textarea"));
                    a.id = "f" + i;
                    a.value = mine && mine[3 + i] != null ? mine[3 + i] : "";
                });
            });
        }
        function save() {
            var v = labels.map(function (l, i) { return document.getElementById("f" + i).value; });
            pageMethod("setData", { id: id, memo: JSON.stringify(v), memo0: memo0 }, function (r) {
                if (!showError(r)) { alert(r.data); show(); }
            });
        }
        pageMethod("setView", { id: id }, showError);
        show();
    </script>
</body>
</html>
