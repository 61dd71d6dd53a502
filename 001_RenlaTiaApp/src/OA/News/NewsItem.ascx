<%@ Control Language="C#" %>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
    SelectCommand="SELECT TOP 10 Id, Subject, SendTime FROM RenlaTia_News WHERE Censor = 1 AND Subject IS NOT NULL ORDER BY Id Desc"></asp:SqlDataSource>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataSourceID="SqlDataSource1" ShowHeader="False">
    <Columns>
        <asp:BoundField DataField="Subject" />
        <asp:BoundField DataField="SendTime" DataFormatString="{0:MM-dd}" />
    </Columns>
</asp:GridView>
