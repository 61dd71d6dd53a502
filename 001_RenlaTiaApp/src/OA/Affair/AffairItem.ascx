<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="AffairItem.ascx.cs" Inherits="RenlaTia.App.OA.Affair.AffairItem" %>
<asp:Label ID="lblTitle" runat="server" OnInit="lblTitle_Init" />
<asp:Label ID="lblTotal" runat="server" />
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
    SelectCommand="SELECT TOP 10 Id, CASE WHEN Team = '9999' THEN 'View' ELSE 'work' END AS Page, Subject, AddresserText, SendTime FROM RenlaTia_Affair WHERE Censor = 1"
    OnInit="SqlDataSource1_Init" OnSelected="SqlDataSource1_Selected">
</asp:SqlDataSource>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataKeyNames="Id" DataSourceID="SqlDataSource1"
    ShowHeader="False" OnRowDataBound="GridView1_RowDataBound">
    <Columns>
        <asp:HyperLinkField DataTextField="Subject" DataNavigateUrlFields="Page,Id" DataNavigateUrlFormatString="~/App/OA/Affair/{0}.aspx?id={1}" />
        <asp:BoundField DataField="AddresserText" />
        <asp:BoundField DataField="SendTime" DataFormatString="{0:yyyy-MM-dd}" />
    </Columns>
</asp:GridView>
