<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="View.aspx.cs" Inherits="RenlaTia.App.OA.Lore.View" %>
<html>
<head runat="server"><title>知识</title>
<script type="text/javascript">
function linkFile(id, url, files) { for (var i = 0; i < files.length; i++) { var a = document.createElement("a"); a.href = url + '?id=' + files[i].id + '&fid=' + files[i].fid; a.textContent = files[i].fileName; document.getElementById(id).append(' ', a, '(' + files[i].fileSize + ')'); } }
</script>
</head>
<body>
    <form id="form1" runat="server">
    <asp:HiddenField ID="hdfUser" runat="server" OnInit="hdfUser_Init" />
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>" OnInit="SqlDataSource1_Init"
        SelectCommand="SELECT Id, Subject, Body, AddresserText, SendTime, Priority, ViewAmount, File0Name, File0Size, File1Name, File1Size, File2Name, File2Size, File3Name, File3Size, File4Name, File4Size, File5Name, File5Size, File6Name, File6Size, File7Name, File7Size, File8Name, File8Size, File9Name, File9Size FROM RenlaTia_Lore WHERE Censor = 1 AND Id = @Id">
        <SelectParameters><asp:QueryStringParameter Name="Id" QueryStringField="id" Type="Int32" /></SelectParameters>
    </asp:SqlDataSource>
    <asp:FormView ID="FormView1" runat="server" DataKeyNames="Id" DataSourceID="SqlDataSource1" OnDataBound="FormView1_DataBound">
        <ItemTemplate>
            <h3><%# Eval("Subject") %></h3>
            发布人：<%# Eval("AddresserText") %>　日期：<%# Eval("SendTime") %>　阅读：<%# Eval("ViewAmount") %>
            <div><%# Server.HtmlDecode(Convert.ToString(Eval("Body"))) %></div>
        </ItemTemplate>
    </asp:FormView>
    <div id="Files"></div>
    </form>
</body>
</html>
