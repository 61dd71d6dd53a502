<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Read.aspx.cs" Inherits="RenlaTia.App.OA.Mail.Read" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
    <script type="text/javascript">
        function linkFile(id, url, files) {
            for (var i = 0; i < files.length; i++) {
                var a = document.createElement("a");
                a.href = url + '?id=' + files[i].id + '&fid=' + files[i].fid;
                a.textContent = files[i].fileName;
                document.getElementById(id).append(' ', a, '(' + files[i].fileSize + ')');
            }
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>" OnInit="SqlDataSource1_Init"
            SelectCommand="SELECT Id, Subject, Body, AddresserText, RecipientsText, SendTime, File0Name, File0Size, File1Name, File1Size, File2Name, File2Size, File3Name, File3Size, File4Name, File4Size, File5Name, File5Size, File6Name, File6Size, File7Name, File7Size, File8Name, File8Size, File9Name, File9Size FROM RenlaTia_MailSave WHERE Id = @Id AND Censor = 1">
            <SelectParameters>
                <asp:QueryStringParameter Name="Id" QueryStringField="id" Type="Int32" />
            </SelectParameters>
        </asp:SqlDataSource>
        <asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="Id,Subject" OnDataBound="FormView1_DataBound">
            <ItemTemplate>
                <asp:Label ID="SubjectLabel" runat="server" Text='<%# Eval("Subject") %>' />
                <asp:Literal ID="ltlBody" runat="server" Text='<%# Eval("Body") %>' />
                <span id="Files"></span>
                <asp:Label ID="SendTime" runat="server" Text='<%# Eval("SendTime") %>' />
                <asp:Label ID="AddresserText" runat="server" Text='<%# Eval("AddresserText", "发件人：{0}") %>' />
                <asp:Label ID="RecipientText" runat="server" Text='<%# Eval("RecipientsText", "收件人：{0}") %>' />
            </ItemTemplate>
        </asp:FormView>
    </form>
</body>
</html>
