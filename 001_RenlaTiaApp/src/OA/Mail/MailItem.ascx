<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="MailItem.ascx.cs" Inherits="RenlaTia.App.OA.Mail.MailItem" %>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
    SelectCommand="SELECT TOP 10 Id, Subject, AddresserText, SendTime FROM RenlaTia_Mail WHERE Censor = 1" OnInit="SqlDataSource1_Init">
</asp:SqlDataSource>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataSourceID="SqlDataSource1" ShowHeader="False">
    <Columns>
        <asp:HyperLinkField DataTextField="Subject" DataNavigateUrlFields="Id" DataNavigateUrlFormatString="javascript:parent.addTab('MailView{0}','阅读邮件','OA/Mail/View.aspx?id={0}')" />
        <asp:BoundField DataField="AddresserText" />
        <asp:BoundField DataField="SendTime" DataFormatString="{0:MM-dd}" />
    </Columns>
</asp:GridView>
