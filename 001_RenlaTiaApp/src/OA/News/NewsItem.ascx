<%@ Control Language="C#" %>
<script runat="server">
    // 同 News.aspx getList：可阅读的类别，未列出、未阅读的新闻
    protected void SqlDataSource1_Selecting(object sender, SqlDataSourceSelectingEventArgs e)
    {
        e.Command.Parameters["@User"].Value = Page.User.Identity.Name;
        e.Command.Parameters["@Months"].Value = Convert.ToInt16(System.Configuration.ConfigurationManager.AppSettings["DesktopNews"] ?? "0");
    }
</script>
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>" OnSelecting="SqlDataSource1_Selecting"
    SelectCommand="SELECT TOP 10 RenlaTia_News.Id, RenlaTia_News.Subject, RenlaTia_News.SendTime FROM RenlaTia_News INNER JOIN RenlaTia_NewsKind ON RenlaTia_News.Kind = RenlaTia_NewsKind.Code WHERE RenlaTia_News.Censor = 1 AND RenlaTia_News.Subject IS NOT NULL AND (@Months = 0 OR DATEADD(month, @Months, RenlaTia_News.SendTime) >= getdate()) AND (ISNULL(RenlaTia_NewsKind.RuleRead,'') = '' OR ',' + ISNULL(RenlaTia_NewsKind.RuleRead,'') + ',' LIKE '%,' + @User + ',%') AND ISNULL(RenlaTia_News.RuleList,'') NOT LIKE '%,' + @User + ',%' AND ISNULL(RenlaTia_News.RuleRead,'') NOT LIKE '%,' + @User + ',%' ORDER BY RenlaTia_News.Id Desc">
    <SelectParameters>
        <asp:Parameter Name="User" />
        <asp:Parameter Name="Months" Type="Int32" />
    </SelectParameters>
</asp:SqlDataSource>
<asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataSourceID="SqlDataSource1" ShowHeader="False">
    <Columns>
        <asp:BoundField DataField="Subject" />
        <asp:BoundField DataField="SendTime" DataFormatString="{0:MM-dd}" />
    </Columns>
</asp:GridView>
