<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="View.aspx.cs" Inherits="RenlaTia.App.OA.Affair.View" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
    <script type="text/javascript" src="../../Scripts/WebLib.min.js"></script>
    <script type="text/javascript">
        var id = new URLSearchParams(location.search).get("id");
        function $(e) { return document.getElementById(e); }
        function say(r) { $("msg").textContent = r.error || ""; return !r.error; }
        window.onload = function () {
            pageMethod("getData", { id: id }, function (r) {
                if (!say(r)) return;
                var d = r.data;
                $("head").textContent = [d.orderNo, d.title, d.subject].join(" ");
                $("from").textContent = d.addresserText + " " + d.sendTime;
                $("memo").innerHTML = typeof d.memo == "string" ? d.memo : JSON.stringify(d.memo);
                $("body").textContent = d.body;
                for (var i = 0; i < d.comment.length; i++) { var c = d.comment[i]; $("trail").textContent += [c.date, c.nodeText, c.clerkText, c.result, c.opinion].join(" ") + "\n"; }
                for (var i = 0; i < d.file.length; i++) linkFile("files", "File.ashx", [{ id: id, fid: d.file[i].fileUrl.split("fid=")[1], fileName: d.file[i].fileName, fileSize: d.file[i].fileSize }]);
                $("print").textContent = d.print;
                pageMethod("setData", { id: id }, say);
            });
        };
        function doPrint() { pageMethod("setPrint", { id: id }, function (r) { if (say(r)) window.print(); }); }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <div id="head"></div>
        申请人 <span id="from"></span>
        <div id="memo"></div>
        <pre id="body"></pre>
        <pre id="trail"></pre>
        附件 <span id="files"></span><br />
        <span id="print"></span> <input type="button" value="打印" onclick="doPrint()" /> <span id="msg"></span>
    </form>
</body>
</html>
