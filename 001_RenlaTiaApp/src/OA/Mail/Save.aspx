<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Save.aspx.cs" Inherits="RenlaTia.App.OA.Mail.Save" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>" OnSelected="SqlDataSource1_Selected"
            SelectCommand="SELECT Id, Subject, AddresserText, SendTime FROM RenlaTia_MailSave WHERE RuleManage = @Addresser AND Censor = 1 AND DATEDIFF(day, @Date1, SendTime) >= 0 AND DATEDIFF(day, @Date2, SendTime) <= 0 AND Subject LIKE '%' + @Keyword + '%' ORDER BY SendTime DESC"
            DeleteCommand="DELETE FROM RenlaTia_MailSave WHERE Id = @original_Id AND RuleManage = @Addresser" OldValuesParameterFormatString="original_{0}">
            <SelectParameters>
                <asp:ControlParameter ControlID="Addresser" Name="Addresser" PropertyName="Value" />
                <asp:ControlParameter ControlID="Date1" Name="Date1" PropertyName="Text" Type="DateTime" />
                <asp:ControlParameter ControlID="Date2" Name="Date2" PropertyName="Text" Type="DateTime" />
                <asp:ControlParameter ControlID="tbx_Keyword" Name="Keyword" PropertyName="Text" ConvertEmptyStringToNull="False" />
            </SelectParameters>
            <DeleteParameters>
                <asp:Parameter Name="original_Id" Type="Int32" />
                <asp:ControlParameter ControlID="Addresser" Name="Addresser" PropertyName="Value" />
            </DeleteParameters>
        </asp:SqlDataSource>
        <asp:HiddenField ID="Addresser" runat="server" OnInit="Addresser_Init" />
        <asp:Label ID="lbl_Total" runat="server" />
        <asp:LinkButton ID="lbtDeleteAll" runat="server" OnClick="lbtDeleteAll_Click">删除</asp:LinkButton>
        <asp:TextBox ID="Date1" runat="server" OnInit="Date1_Init" />
        <asp:TextBox ID="Date2" runat="server" OnInit="Date2_Init" />
        <asp:Label ID="Label13" runat="server" Text="主题：" />
        <asp:TextBox ID="tbx_Keyword" runat="server" />
        <asp:Button ID="btnSearch" runat="server" Text="搜索" />
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataSourceID="SqlDataSource1" DataKeyNames="Id,Subject"
            AllowPaging="True" PageSize="20" OnDataBound="GridView1_DataBound">
            <Columns>
                <asp:TemplateField>
                    <ItemTemplate><asp:CheckBox ID="cbxCheck" runat="server" /></ItemTemplate>
                </asp:TemplateField>
                <asp:HyperLinkField DataNavigateUrlFields="Id" DataNavigateUrlFormatString="Read.aspx?id={0}" DataTextField="Subject" HeaderText="主题" />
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
