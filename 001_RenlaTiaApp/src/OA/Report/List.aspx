<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="List.aspx.cs" Inherits="RenlaTia.App.OA.Report.List" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
            SelectCommand="SELECT Id, Subject, RecipientsText, SendTime, RevertTime, RevertAmount, ViewAmount FROM RenlaTia_Report WHERE Addresser = @Addresser AND DATEDIFF(day, @Date1, SendTime) >= 0 AND DATEDIFF(day, @Date2, SendTime) <= 0 AND Subject LIKE '%' + @Keyword + '%' ORDER BY Id Desc"
            DeleteCommand="DELETE FROM RenlaTia_Report WHERE Id = @original_Id"
            CancelSelectOnNullParameter="False" OnSelected="SqlDataSource1_Selected">
            <SelectParameters>
                <asp:ControlParameter ControlID="Addresser" Name="Addresser" PropertyName="Value" />
                <asp:ControlParameter ControlID="Date1" Name="Date1" PropertyName="Text" />
                <asp:ControlParameter ControlID="Date2" Name="Date2" PropertyName="Text" />
                <asp:ControlParameter ControlID="tbx_Keyword" Name="Keyword" PropertyName="Text" ConvertEmptyStringToNull="False" />
            </SelectParameters>
            <DeleteParameters>
                <asp:Parameter Name="original_Id" Type="Int32" />
            </DeleteParameters>
        </asp:SqlDataSource>
        <asp:HiddenField ID="Addresser" runat="server" OnInit="Addresser_Init" />
        <asp:Label ID="lbl_Total" runat="server"></asp:Label>
        <asp:TextBox ID="Date1" runat="server" OnInit="Date1_Init"></asp:TextBox>
        <asp:TextBox ID="Date2" runat="server" OnInit="Date2_Init"></asp:TextBox>
        <asp:Label ID="Label13" runat="server" Text="标题："></asp:Label>
        <asp:TextBox ID="tbx_Keyword" runat="server"></asp:TextBox>
        <asp:Button ID="btnSearch" runat="server" Text="搜索" />
        <asp:LinkButton ID="lbtClean" runat="server" OnClick="CleanKeyword">全部</asp:LinkButton>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataSourceID="SqlDataSource1" DataKeyNames="Id,Subject"
            AllowPaging="True" PageSize="20" OnDataBound="GridView1_DataBound">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate>
                        <asp:CheckBox ID="cbxCheck" runat="server" />
                    </ItemTemplate>
                </asp:TemplateField>
                <asp:HyperLinkField DataTextField="Subject" DataNavigateUrlFields="Id" DataNavigateUrlFormatString="View.aspx?id={0}" HeaderText="标题" />
                <asp:BoundField DataField="RecipientsText" HeaderText="接收人" />
                <asp:BoundField DataField="SendTime" HeaderText="发布时间" />
                <asp:BoundField DataField="RevertTime" HeaderText="回复期限" DataFormatString="{0:d}" />
                <asp:BoundField DataField="RevertAmount" HeaderText="回复" />
                <asp:BoundField DataField="ViewAmount" HeaderText="阅读" />
            </Columns>
            <PagerTemplate>
                <asp:LinkButton ID="lbtDeleteAll" runat="server" OnClick="lbtDeleteAll_Click"
                    OnClientClick="return confirm('您确定要删除所选的表单吗？');">删除所选</asp:LinkButton>
                <asp:DropDownList ID="ddlPageSize" runat="server" AutoPostBack="True" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged"
                    SelectedValue='<%#((GridView)Container.NamingContainer).PageSize %>'>
                    <asp:ListItem Value="10">每页10条</asp:ListItem>
                    <asp:ListItem Value="20">每页20条</asp:ListItem>
                    <asp:ListItem Value="50">每页50条</asp:ListItem>
                </asp:DropDownList>
                <asp:DropDownList ID="ddlPageIndex" runat="server" AutoPostBack="True" OnInit="ddlPageIndex_Init"
                    OnSelectedIndexChanged="ddlPageIndex_SelectedIndexChanged"
                    SelectedValue='<%#((GridView)Container.NamingContainer).PageIndex %>'>
                </asp:DropDownList>
            </PagerTemplate>
        </asp:GridView>
    </form>
</body>
</html>
