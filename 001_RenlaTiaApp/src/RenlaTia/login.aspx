<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="login.aspx.cs" Inherits="RenlaTia.Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div>
            用户名：<asp:TextBox ID="tbx_UserName" runat="server" />
            密码：<asp:TextBox ID="tbx_Password" runat="server" TextMode="Password" />
            <asp:CheckBox ID="cbx_Remember" runat="server" Text="记住我" />
            <asp:CheckBox ID="cbx_Mobile" runat="server" Text="手机版" OnInit="cbx_Mobile_Init" />
            <asp:ImageButton ID="ibtLogin" runat="server" AlternateText="登录" ImageUrl="~/Content/Images/login.png" OnClick="ibtLogin_Click" />
            <asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="~/pwa/index.html">手机版</asp:HyperLink>
        </div>
        <asp:Literal ID="ltl_Notice" runat="server" />
    </form>
</body>
</html>
