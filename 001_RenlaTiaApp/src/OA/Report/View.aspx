<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="View.aspx.cs" Inherits="RenlaTia.App.OA.Report.View" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="hdfId" runat="server" />
        标题 <asp:TextBox ID="tbxSubject" runat="server"></asp:TextBox>
        <asp:DropDownList ID="ddlKind" runat="server" DataTextField="Name" DataValueField="Code"
            DataSource='<%#Web.Lib.GetTable("RenlaTia_FileKind", "Code, Name", Web.Lib.MyRule("RuleWrite", User.Identity.Name, 0) + " ORDER BY Code") %>'>
        </asp:DropDownList>
        <asp:Button ID="btnSave" runat="server" Text="保存" UseSubmitBehavior="False" />
        <asp:LinkButton ID="lbtSaveAs" runat="server">另存为</asp:LinkButton>
    </form>
</body>
</html>
