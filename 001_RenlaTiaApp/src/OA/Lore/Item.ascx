<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Item.ascx.cs" Inherits="RenlaTia.App.OA.Lore.LoreItem" %>
<asp:Label ID="Lore" runat="server" Text="知识" />(<asp:Label ID="lbl_Total" runat="server" />)
<asp:ImageButton ID="ImageButton1" runat="server" AlternateText="更多" />
<asp:Panel ID="Panel1" runat="server">
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>" OnInit="SqlDataSource1_Init" OnSelected="SqlDataSource1_Selected"
        SelectCommand="SELECT Id, Subject, AddresserText, SendTime FROM RenlaTia_Lore WHERE Censor = 1" />
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" ShowHeader="false" DataSourceID="SqlDataSource1">
        <Columns>
            <asp:HyperLinkField DataTextField="Subject" DataNavigateUrlFields="Id" DataNavigateUrlFormatString="~/App/OA/Lore/View.aspx?id={0}" />
            <asp:BoundField DataField="AddresserText" />
            <asp:BoundField DataField="SendTime" DataFormatString="{0:yyyy-MM-dd}" />
        </Columns>
    </asp:GridView>
</asp:Panel>
