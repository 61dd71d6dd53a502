<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="ReportItem.ascx.cs" Inherits="RenlaTia.App.OA.Report.ReportItem" %>
<asp:Image ID="Image1" runat="server" />
<asp:Label ID="lblTitle" runat="server" OnInit="lblTitle_Init"></asp:Label>
<asp:Label ID="lblTotal" runat="server"></asp:Label>
<asp:ImageButton ID="ibtMore" runat="server" PostBackUrl="~/App/OA/Report/Receive.aspx" />
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
    SelectCommand="SELECT TOP 10 Id, Subject, AddresserText, SendTime FROM RenlaTia_Report WHERE Id > 0"
    OnInit="SqlDataSource1_Init" OnSelected="SqlDataSource1_Selected"></asp:SqlDataSource>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataSourceID="SqlDataSource1" ShowHeader="False"
    OnRowDataBound="GridView1_RowDataBound">
    <Columns>
        <asp:HyperLinkField DataTextField="Subject" DataNavigateUrlFields="Id" DataNavigateUrlFormatString="~/App/OA/Report/Work.aspx?id={0}" />
        <asp:BoundField DataField="AddresserText" />
        <asp:BoundField DataField="SendTime" DataFormatString="{0:MM-dd}" />
    </Columns>
</asp:GridView>
