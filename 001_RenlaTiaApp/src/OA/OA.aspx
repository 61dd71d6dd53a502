<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="OA.aspx.cs" Inherits="RenlaTia.App.OA.OA" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>办公桌面</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:WebPartManager ID="WebPartManager1" runat="server" />
        <asp:ImageButton ID="ibtDesktop" runat="server" AlternateText="桌面设置" ImageUrl="~/Content/Images/web/icon16Desktop.png" OnClick="ibtDesktopSet_Click" />
        <table>
            <tr>
                <td><asp:WebPartZone ID="wpz_Left" runat="server" /></td>
                <td><asp:WebPartZone ID="wpz_Right" runat="server" /></td>
            </tr>
        </table>
        <asp:CatalogZone ID="CatalogZone1" runat="server">
            <ZoneTemplate>
                <asp:PageCatalogPart ID="PageCatalogPart1" runat="server" />
            </ZoneTemplate>
        </asp:CatalogZone>
    </form>
</body>
</html>
