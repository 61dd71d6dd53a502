<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="View.aspx.cs" Inherits="RenlaTia.App.OA.Report.View" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <h3 id="subject"></h3>
        <p id="info"></p>
        <table id="rows" border="1"></table>
        <asp:HiddenField ID="hdfId" runat="server" />
        标题 <asp:TextBox ID="tbxSubject" runat="server"></asp:TextBox>
        <asp:DropDownList ID="ddlKind" runat="server" DataTextField="Name" DataValueField="Code"
            DataSource='<%#Web.Lib.GetTable("RenlaTia_FileKind", "Code, Name", Web.Lib.MyRule("RuleWrite", User.Identity.Name, 0) + " ORDER BY Code") %>'>
        </asp:DropDownList>
        <textarea id="body"></textarea>
        <asp:Button ID="btnSave" runat="server" Text="保存" UseSubmitBehavior="False" OnClientClick="save(document.getElementById('hdfId').value); return false;" />
        <asp:LinkButton ID="lbtSaveAs" runat="server" OnClientClick="save(''); return false;">另存为</asp:LinkButton>
        <span id="msg"></span>
    </form>
    <script type="text/javascript" src="../../Scripts/WebLib.min.js"></script>
    <script type="text/javascript">
        var id = new URLSearchParams(location.search).get("id");
        pageMethod("getData", { id: id }, function (r) {
            if (showError(r)) return;
            var t = document.getElementById("rows");
            document.getElementById("subject").textContent = r.data.subject;
            document.getElementById("info").textContent = r.data.addresserText + " " + r.data.sendTime;
            r.data.body.forEach(function (e) {
                var row = t.insertRow(-1);
                e.forEach(function (v) { row.insertCell(-1).textContent = v; });
            });
        });
        pageMethod("setData", { id: id }, showError);
        pageMethod("load", { id: id }, function (r) {
            if (showError(r)) return;
            document.getElementById("tbxSubject").value = r.subject;
            document.getElementById("body").value = r.body;
        });
        function save(fid) {
            pageMethod("save", { id: fid, subject: document.getElementById("tbxSubject").value, kind: document.getElementById("ddlKind").value, body: document.getElementById("body").value }, function (r) {
                if (showError(r)) return;
                if (!fid && r) document.getElementById("hdfId").value = r;
                document.getElementById("msg").textContent = !r ? "未保存" : fid ? "已保存" : "已另存为 " + r;
            });
        }
        window.addEventListener("pagehide", function () {
            fetch("View.aspx/unlock", { method: "POST", keepalive: true, headers: { "Content-Type": "application/json" }, body: JSON.stringify({ id: id }) });
        });
    </script>
</body>
</html>
