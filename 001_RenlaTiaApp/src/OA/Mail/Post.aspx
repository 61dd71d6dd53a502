<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Post.aspx.cs" Inherits="RenlaTia.App.OA.Mail.Post" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
    <script type="text/javascript">
        function upload(input) {
            var data = new FormData();
            data.append("id", document.getElementById("hdf_Id").value);
            for (var i = 0; i < input.files.length; i++) data.append("file" + i, input.files[i]);
            var xhr = new XMLHttpRequest();
            xhr.open("POST", "Upload.ashx");
            xhr.onload = function () {
                var r = JSON.parse(xhr.responseText);
                if (r.error != "") alert(r.error);
                for (var i = 0; i < r.data.length; i++) {
                    document.getElementById("hdf_Id").value = r.data[i].id;
                    document.getElementById("Files").append(" " + r.data[i].fileName + "(" + r.data[i].fileSize + ")");
                }
            };
            xhr.send(data);
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hdf_Id" runat="server" />
        <asp:HiddenField ID="hdf_Recipients" runat="server" />
        收件人：<asp:TextBox ID="tbx_RecipientsText" runat="server" />
        <a href="#" onclick="parent.popup(window.frameElement.contentWindow,'选择收件人','../../com/SelectUser.aspx',['hdf_Recipients','tbx_RecipientsText']);return false;">选择</a>
        主题：<asp:TextBox ID="tbx_Subject" runat="server" MaxLength="250" />
        <asp:TextBox ID="tbx_Body" runat="server" TextMode="MultiLine" />
        附件：<input type="file" multiple="multiple" onchange="upload(this)" /><span id="Files"><asp:Literal ID="ltl_Files" runat="server" /></span>
        <asp:Button ID="btn_Send" runat="server" Text="发送" OnClick="btn_Send_Click" />
        <asp:Button ID="btn_Draft" runat="server" Text="存草稿" OnClick="btn_Draft_Click" />
    </form>
</body>
</html>
