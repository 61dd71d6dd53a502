<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Post.aspx.cs" Inherits="RenlaTia.App.OA.Archive.Post" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
    <script src="../../Scripts/WebLib.min.js" type="text/javascript"></script>
    <script type="text/javascript">
        function $(id) { return document.getElementById(id); }
        function save(copy) {
            pageMethod("save", { id: copy ? "" : $("hdfId").value, subject: $("tbxSubject").value, kind: $("hdfKind").value, body: $("body").value }, function (r) {
                if (showError(r)) return;
                if (!$("hdfId").value) $("hdfId").value = r;
                $("result").textContent = !r ? "未保存" : r == -1 ? "已保存" : "已另存为 " + r;
            });
            return false;
        }
        window.onload = function () {
            $("hdfId").value = new URLSearchParams(location.search).get("id") || "";
            if ($("hdfId").value) pageMethod("load", { id: $("hdfId").value }, function (r) {
                if (showError(r)) return;
                $("tbxSubject").value = r.subject; $("body").value = r.body; $("hdfKind").value = r.kind;
            });
        };
        window.onpagehide = function () {
            if ($("hdfId").value) fetch(location.pathname + "/unlock", { method: "POST", keepalive: true, headers: { "Content-Type": "application/json" }, body: JSON.stringify({ id: $("hdfId").value }) });
        };
    </script>
</head>
<body>
    <form id="form1" runat="server">
        主题：<asp:TextBox ID="tbxSubject" runat="server"></asp:TextBox>
        <textarea id="body"></textarea>
        <asp:LinkButton ID="lbtSaveAs" runat="server" OnClientClick="return save(true);">另存为</asp:LinkButton>
        <asp:Button ID="btnSave" runat="server" Text="保存" OnClientClick="return save(false);" />
        <span id="result"></span>
        <asp:HiddenField ID="hdfKind" runat="server" />
        <asp:HiddenField ID="hdfId" runat="server" />
    </form>
</body>
</html>
