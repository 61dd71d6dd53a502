<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Post.aspx.cs" Inherits="RenlaTia.App.OA.Affair.Post" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
    <script type="text/javascript" src="../../Scripts/WebLib.min.js"></script>
    <script type="text/javascript">
        var id = "";
        function $(e) { return document.getElementById(e); }
        function say(r) { if (r.error) $("msg").textContent = r.error; return !r.error; }
        function join(a, b) { return a && b ? a + "," + b : a || b; }
        function fill(s, rows) { s.length = 0; for (var i = 0; rows && i < rows.length; i++) s.add(new Option(rows[i].Name, rows[i].Code)); }
        window.onload = function () {
            pageMethod("getKind", {}, function (r) { fill($("kind"), r.data); if ($("kind").value) flow(); });
            files();
        };
        function flow() {
            pageMethod("getFlow", { code: $("kind").value }, function (r) {
                if (!say(r)) return;
                $("tip").textContent = r.data.tip;
                $("memo").innerHTML = r.data.memo.replace(/\{\}/g, '<input type="text" />');
                pageMethod("getNode", { node: $("kind").value, nextNode: r.data.target }, function (r) { fill($("team"), r.data); loadClerk(); });
            });
        }
        function loadClerk() {
            pageMethod("getClerk", { nextNode: $("team").value }, function (r) { if (say(r)) { $("clerk").value = r.data.clerk; $("clerkText").value = r.data.clerkText; } });
        }
        function files() {
            pageMethod("getData", {}, function (r) {
                $("files").textContent = r.error;
                for (var i = 0; r.data && i < r.data.file.length; i++) {
                    var f = r.data.file[i], fid = f.fileUrl.split("fid=")[1];
                    linkFile("files", "File.ashx", [{ id: r.data.id, fid: fid, fileName: f.fileName, fileSize: f.fileSize }]);
                    $("files").innerHTML += ' <input type="button" value="删除" onclick="drop(' + fid + ')" />';
                }
                if (r.data) id = r.data.id;
            });
        }
        function drop(fid) { pageMethod("delFile", { id: id, fid: String(fid) }, function (r) { $("msg").textContent = r === true ? "" : r.error || "删除失败"; files(); }); }
        function upload(input) { postFiles("Upload.ashx", { id: id }, input.files, function (r) { $("msg").textContent = r.error; input.value = ""; files(); }); }
        function attach() { pageMethod("setAttach", { id: id, srcId: $("src").value }, function (r) { $("msg").textContent = r.error || ""; files(); }); }
        function doSend() {
            var m = $("memo").cloneNode(true), k = $("kind"), inputs = m.getElementsByTagName("input");
            while (inputs.length) inputs[0].parentNode.replaceChild(document.createTextNode(inputs[0].value), inputs[0]);
            pageMethod("setData", {
                id: id, kind: k.value, nodeText: k.options[k.selectedIndex].text, team: $("team").value, title: $("title").value, subject: $("subject").value,
                body: $("body").value, memo: JSON.stringify(m.innerHTML), orderNo: $("orderNo").checked ? "1" : "",
                recipients: join($("clerk").value, $("copy").value), recipientsText: join($("clerkText").value, $("copyText").value)
            }, function (r) { $("msg").textContent = r.error || r.data; $("send").disabled = !r.error; });
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hdfGuid" runat="server" OnInit="guid_Init" />
        流程 <select id="kind" onchange="flow()"></select> <span id="tip"></span><br />
        下一步 <select id="team" onchange="loadClerk()"></select>
        办理人 <input type="hidden" id="clerk" /><input type="text" id="clerkText" readonly="readonly" />
        <input type="button" value="选择" onclick="parent.popup(window.frameElement.contentWindow, '选择办理人', '../../com/SelectUser.aspx', ['clerk', 'clerkText'])" /><br />
        文头 <input type="text" id="title" /> <input type="checkbox" id="orderNo" /><label for="orderNo">编号</label><br />
        标题 <input type="text" id="subject" /><br />
        <div id="memo"></div>
        正文 <textarea id="body"></textarea><br />
        抄送 <input type="hidden" id="copy" /><input type="text" id="copyText" readonly="readonly" />
        <input type="button" value="选择" onclick="parent.popup(window.frameElement.contentWindow, '选择抄送人', '../../com/SelectUser.aspx', ['copy', 'copyText'])" /><br />
        附件 <span id="files"></span><br />
        <input type="file" multiple="multiple" onchange="upload(this)" />
        <input type="hidden" id="src" /><input type="text" id="srcText" readonly="readonly" />
        <input type="button" value="文件柜" onclick="parent.popup(window.frameElement.contentWindow, '选择文件', '../../com/SelectFile.aspx', ['src', 'srcText'])" />
        <input type="button" value="添加" onclick="attach()" /><br />
        <input type="button" id="send" value="发送" onclick="doSend()" /> <span id="msg"></span>
    </form>
</body>
</html>
