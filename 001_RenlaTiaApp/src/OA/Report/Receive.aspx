<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Receive.aspx.cs" Inherits="RenlaTia.App.OA.Report.Receive" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
            SelectCommand="SELECT Id, Subject, AddresserText, SendTime, RevertTime FROM RenlaTia_Report WHERE DATEDIFF(day, @Date1, SendTime) >= 0 AND DATEDIFF(day, @Date2, SendTime) <= 0 AND Subject LIKE '%' + @Keyword + '%'"
            CancelSelectOnNullParameter="False" OnInit="SqlDataSource1_Init" OnSelected="SqlDataSource1_Selected">
            <SelectParameters>
                <asp:ControlParameter ControlID="Date1" Name="Date1" PropertyName="Text" />
                <asp:ControlParameter ControlID="Date2" Name="Date2" PropertyName="Text" />
                <asp:ControlParameter ControlID="tbx_Keyword" Name="Keyword" PropertyName="Text" ConvertEmptyStringToNull="False" />
            </SelectParameters>
        </asp:SqlDataSource>
        <asp:Label ID="lbl_Total" runat="server"></asp:Label>
        <asp:TextBox ID="Date1" runat="server" OnInit="Date1_Init"></asp:TextBox>
        <asp:TextBox ID="Date2" runat="server" OnInit="Date2_Init"></asp:TextBox>
        <asp:Label ID="Label13" runat="server" Text="标题："></asp:Label>
        <asp:TextBox ID="tbx_Keyword" runat="server"></asp:TextBox>
        <asp:Button ID="btnSearch" runat="server" Text="搜索" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataSourceID="SqlDataSource1" DataKeyNames="Id"
            AllowPaging="True" PageSize="20" OnDataBound="GridView1_DataBound">
            <Columns>
                <asp:HyperLinkField DataTextField="Subject" DataNavigateUrlFields="Id" DataNavigateUrlFormatString="Work.aspx?id={0}" HeaderText="标题" />
                <asp:BoundField DataField="AddresserText" HeaderText="发布人" />
                <asp:BoundField DataField="SendTime" HeaderText="发布时间" />
                <asp:BoundField DataField="RevertTime" HeaderText="回复期限" DataFormatString="{0:d}" />
            </Columns>
            <PagerTemplate>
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
