<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Receive.aspx.cs" Inherits="RenlaTia.App.OA.Mail.Receive" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>" OnInit="SqlDataSource1_Init"
            SelectCommand="SELECT Id, Subject, AddresserText, SendTime, RuleRead FROM RenlaTia_Mail WHERE Censor = 1 AND DATEDIFF(day, @Date1, SendTime) >= 0 AND DATEDIFF(day, @Date2, SendTime) <= 0 AND Subject LIKE '%' + @Keyword + '%'"
            FilterExpression="{0}">
            <SelectParameters>
                <asp:ControlParameter ControlID="Date1" Name="Date1" PropertyName="Text" Type="DateTime" />
                <asp:ControlParameter ControlID="Date2" Name="Date2" PropertyName="Text" Type="DateTime" />
                <asp:ControlParameter ControlID="tbx_Keyword" Name="Keyword" PropertyName="Text" ConvertEmptyStringToNull="False" />
            </SelectParameters>
            <FilterParameters>
                <asp:ControlParameter ControlID="ddlStatus" Name="Status" PropertyName="SelectedValue" />
            </FilterParameters>
        </asp:SqlDataSource>
        <asp:Label ID="lblTotal" runat="server" />
        <asp:LinkButton ID="lbtReadAll" runat="server" OnClick="lbtReadAll_Click">设为已读</asp:LinkButton>
        <asp:LinkButton ID="lbtSaveAll" runat="server" OnClick="lbtSaveAll_Click">归档</asp:LinkButton>
        <asp:LinkButton ID="lbtDeleteAll" runat="server" OnClick="lbtDeleteAll_Click">删除</asp:LinkButton>
        <asp:TextBox ID="Date1" runat="server" OnInit="Date1_Init" />
        <asp:TextBox ID="Date2" runat="server" OnInit="Date2_Init" />
        <asp:DropDownList ID="ddlStatus" runat="server" AutoPostBack="True" OnInit="ddlStatus_Init" />
        <asp:Label ID="Label13" runat="server" Text="主题：" />
        <asp:TextBox ID="tbx_Keyword" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="搜索" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataSourceID="SqlDataSource1" DataKeyNames="Id,Subject"
            AllowPaging="True" PageSize="20" OnDataBound="GridView1_DataBound">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate><asp:CheckBox ID="cbxCheck" runat="server" /></ItemTemplate>
                </asp:TemplateField>
                <asp:HyperLinkField DataNavigateUrlFields="Id" DataNavigateUrlFormatString="javascript:parent.addTab('MailView{0}','阅读邮件','OA/Mail/View.aspx?id={0}')" DataTextField="Subject" HeaderText="主题" />
                <asp:BoundField DataField="AddresserText" HeaderText="发件人" />
                <asp:BoundField DataField="SendTime" HeaderText="日期" />
            </Columns>
            <PagerTemplate>
                <asp:DropDownList ID="ddlPageSize" runat="server" AutoPostBack="True" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged">
                    <asp:ListItem>20</asp:ListItem>
                    <asp:ListItem>50</asp:ListItem>
                    <asp:ListItem>100</asp:ListItem>
                </asp:DropDownList>
                <asp:DropDownList ID="ddlPageIndex" runat="server" AutoPostBack="True" OnInit="ddlPageIndex_Init" OnSelectedIndexChanged="ddlPageIndex_SelectedIndexChanged" />
            </PagerTemplate>
        </asp:GridView>
    </form>
</body>
</html>
