<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="work.aspx.cs" Inherits="RenlaTia.App.OA.Affair.Work" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
    <script type="text/javascript" src="../../Scripts/WebLib.min.js"></script>
    <script type="text/javascript">
        var id = new URLSearchParams(location.search).get("id"), d, nodeText = "";
        function $(e) { return document.getElementById(e); }
        function say(r) { if (r.error) $("msg").textContent = r.error; return !r.error; }
        function join(a, b) { return a && b ? a + "," + b : a || b; }
        window.onload = function () {
            pageMethod("getData", { id: id }, function (r) {
                if (!say(r)) return;
                d = r.data;
                $("title").value = d.title; $("subject").value = d.subject; $("body").textContent = d.body;
                $("from").textContent = d.addresserText + " " + d.sendTime;
                $("memo").innerHTML = typeof d.memo == "string" ? d.memo : JSON.stringify(d.memo);
                for (var i = 0; i < d.comment.length; i++) { var c = d.comment[i]; $("trail").textContent += [c.date, c.nodeText, c.clerkText, c.result, c.opinion].join(" ") + "\n"; }
                list(d.file);
                pageMethod("getNode", { node: d.team, nextNode: d.team }, function (r) { if (say(r)) nodeText = $("node").textContent = r.data[0].Name; });
                pageMethod("getFlow", { code: d.team }, function (r) {
                    if (!say(r)) return;
                    $("tip").textContent = r.data.tip;
                    $("title").readOnly = $("subject").readOnly = r.data.ruleModify != "True";
                    pageMethod("getNode", { node: d.team, nextNode: r.data.target }, function (r) {
                        for (var i = 0; r.data && i < r.data.length; i++) $("team").add(new Option(r.data[i].Name, r.data[i].Code));
                        loadClerk();
                    });
                });
            });
        };
        function loadClerk() {
            $("clerk").value = $("clerkText").value = "";
            if ($("team").value != "9999") pageMethod("getClerk", { nextNode: $("team").value }, function (r) { if (say(r)) { $("clerk").value = r.data.clerk; $("clerkText").value = r.data.clerkText; } });
        }
        function list(f) {
            $("files").innerHTML = "";
            for (var i = 0; i < f.length; i++) {
                var fid = f[i].fileUrl.split("fid=")[1];
                linkFile("files", "File.ashx", [{ id: id, fid: fid, fileName: f[i].fileName, fileSize: f[i].fileSize }]);
                $("files").innerHTML += ' <input type="button" value="删除" onclick="drop(' + fid + ')" />';
            }
        }
        function files() { pageMethod("getData", { id: id }, function (r) { if (say(r)) list(r.data.file); }); }
        function drop(fid) { pageMethod("delFile", { id: id, fid: String(fid) }, function (r) { $("msg").textContent = r === true ? "" : r.error || "删除失败"; files(); }); }
        function upload(input) { postFiles("Upload.ashx", { id: id }, input.files, function (r) { $("msg").textContent = r.error; input.value = ""; files(); }); }
        function attach() { pageMethod("setAttach", { id: id, srcId: $("src").value }, function (r) { $("msg").textContent = r.error || ""; files(); }); }
        function doSend() {
            pageMethod("setData", {
                id: id, index: String(d.comment.length), node: d.team, nodeText: nodeText, team: $("team").value, title: $("title").value, subject: $("subject").value,
                memo: JSON.stringify(d.memo), result: $("result").value, opinion: $("opinion").value,
                recipients: join($("clerk").value, $("copy").value), recipientsText: join($("clerkText").value, $("copyText").value)
            }, function (r) { $("msg").textContent = r.error || r.data; $("send").disabled = !r.error; });
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        文头 <input type="text" id="title" /><br />
        标题 <input type="text" id="subject" /><br />
        申请人 <span id="from"></span><br />
        <div id="memo"></div>
        <pre id="body"></pre>
        <pre id="trail"></pre>
        附件 <span id="files"></span><br />
        <input type="file" multiple="multiple" onchange="upload(this)" />
        <input type="hidden" id="src" /><input type="text" id="srcText" readonly="readonly" />
        <input type="button" value="文件柜" onclick="parent.popup(window.frameElement.contentWindow, '选择文件', '../../com/SelectFile.aspx', ['src', 'srcText'])" />
        <input type="button" value="添加" onclick="attach()" /><br />
        本步 <span id="node"></span> <span id="tip"></span><br />
        结果 <input type="text" id="result" value="同意" /> 意见 <input type="text" id="opinion" /><br />
        下一步 <select id="team" onchange="loadClerk()"></select>
        办理人 <input type="hidden" id="clerk" /><input type="text" id="clerkText" readonly="readonly" />
        <input type="button" value="选择" onclick="parent.popup(window.frameElement.contentWindow, '选择办理人', '../../com/SelectUser.aspx', ['clerk', 'clerkText'])" /><br />
        抄送 <input type="hidden" id="copy" /><input type="text" id="copyText" readonly="readonly" />
        <input type="button" value="选择" onclick="parent.popup(window.frameElement.contentWindow, '选择抄送人', '../../com/SelectUser.aspx', ['copy', 'copyText'])" /><br />
        <input type="button" id="send" value="发送" onclick="doSend()" /> <span id="msg"></span>
    </form>
</body>
</html>
