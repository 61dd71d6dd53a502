<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="receive.aspx.cs" Inherits="RenlaTia.App.OA.Affair.Receive" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
            SelectCommand="SELECT Id, CASE WHEN Team = '9999' THEN 'View' ELSE 'work' END AS Page, Subject, (SELECT Name FROM RenlaTia_AffairKind WHERE Code = RenlaTia_Affair.Kind) AS KindName, AddresserText, SendTime FROM RenlaTia_Affair WHERE Kind LIKE @Kind + '%' AND DATEDIFF(day, @Date1, SendTime) >= 0 AND DATEDIFF(day, @Date2, SendTime) <= 0 AND Subject LIKE '%' + @Keyword + '%'"
            CancelSelectOnNullParameter="False" OnInit="SqlDataSource1_Init" OnSelected="SqlDataSource1_Selected">
            <SelectParameters>
                <asp:ControlParameter ControlID="ddl_Kind" Name="Kind" PropertyName="SelectedValue" ConvertEmptyStringToNull="False" />
                <asp:ControlParameter ControlID="Date1" Name="Date1" PropertyName="Text" Type="DateTime" />
                <asp:ControlParameter ControlID="Date2" Name="Date2" PropertyName="Text" Type="DateTime" />
                <asp:ControlParameter ControlID="tbx_Keyword" Name="Keyword" PropertyName="Text" ConvertEmptyStringToNull="False" />
            </SelectParameters>
        </asp:SqlDataSource>
        <asp:HiddenField ID="Addresser" runat="server" OnInit="Addresser_Init" />
        <asp:Label ID="lbl_Total" runat="server" />
        <asp:TextBox ID="Date1" runat="server" OnInit="Date1_Init" />
        <asp:TextBox ID="Date2" runat="server" OnInit="Date2_Init" />
        <asp:DropDownList ID="ddl_Kind" runat="server" AppendDataBoundItems="True" AutoPostBack="True" OnSelectedIndexChanged="CleanKeyword"
            DataSource='<%# RenlaTia.Lib.GetTable("SELECT Code, Name FROM RenlaTia_AffairKind WHERE ParentId = 0 ORDER BY OrderNo, Code") %>'
            DataTextField="Name" DataValueField="Code">
            <asp:ListItem Value="">全部</asp:ListItem>
        </asp:DropDownList>
        <asp:Label ID="Label13" runat="server" Text="关键字：" />
        <asp:TextBox ID="tbx_Keyword" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="搜索" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" AllowPaging="True" PageSize="20"
            DataKeyNames="Id" DataSourceID="SqlDataSource1" OnDataBound="GridView1_DataBound">
            <Columns>
                <asp:HyperLinkField DataTextField="Subject" DataNavigateUrlFields="Page,Id" DataNavigateUrlFormatString="{0}.aspx?id={1}" HeaderText="标题" />
                <asp:BoundField DataField="KindName" HeaderText="类型" />
                <asp:BoundField DataField="AddresserText" HeaderText="申请人" />
                <asp:BoundField DataField="SendTime" HeaderText="日期" />
            </Columns>
            <PagerTemplate>
                <asp:DropDownList ID="ddlPageSize" runat="server" AutoPostBack="True" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged">
                    <asp:ListItem Value="20">20</asp:ListItem>
                    <asp:ListItem Value="50">50</asp:ListItem>
                    <asp:ListItem Value="100">100</asp:ListItem>
                </asp:DropDownList>
                <asp:DropDownList ID="ddlPageIndex" runat="server" AutoPostBack="True" OnInit="ddlPageIndex_Init" OnSelectedIndexChanged="ddlPageIndex_SelectedIndexChanged" />
            </PagerTemplate>
        </asp:GridView>
    </form>
</body>
</html>
