<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="List.aspx.cs" Inherits="RenlaTia.App.OA.Lore.Adm.List" %>
<html>
<head runat="server"><title>知识管理</title></head>
<body>
    <form id="form1" runat="server">
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>" OnSelected="SqlDataSource1_Selected"
        SelectCommand="SELECT RenlaTia_Lore.Id, RenlaTia_Lore.Subject, RenlaTia_LoreKind.Name AS KindName, RenlaTia_Lore.AddresserText, RenlaTia_Lore.SendTime, RenlaTia_Lore.ViewAmount FROM RenlaTia_Lore LEFT JOIN RenlaTia_LoreKind ON RenlaTia_Lore.Kind = RenlaTia_LoreKind.Code WHERE (@Addresser = '*' OR RenlaTia_Lore.Addresser = @Addresser) AND RenlaTia_Lore.SendTime >= @Date1 AND RenlaTia_Lore.SendTime < DATEADD(day, 1, @Date2) AND ISNULL(RenlaTia_Lore.Kind,'') LIKE @Kind + '%' AND ISNULL(RenlaTia_Lore.Subject,'') LIKE '%' + @Keyword + '%' AND (@Limit = '' OR (RenlaTia_Lore.Censor = 1 AND RenlaTia_Lore.Subject IS NOT NULL)) ORDER BY RenlaTia_Lore.Id DESC"
        DeleteCommand="DELETE FROM RenlaTia_Lore WHERE Id = @original_Id">
        <SelectParameters>
            <asp:ControlParameter Name="Addresser" ControlID="Addresser" PropertyName="Value" />
            <asp:ControlParameter Name="Date1" ControlID="Date1" PropertyName="Text" Type="DateTime" />
            <asp:ControlParameter Name="Date2" ControlID="Date2" PropertyName="Text" Type="DateTime" />
            <asp:ControlParameter Name="Kind" ControlID="ddl_Kind" PropertyName="SelectedValue" ConvertEmptyStringToNull="false" />
            <asp:ControlParameter Name="Keyword" ControlID="tbx_Keyword" PropertyName="Text" ConvertEmptyStringToNull="false" />
            <asp:ControlParameter Name="Limit" ControlID="cbl_Limit" PropertyName="SelectedValue" ConvertEmptyStringToNull="false" />
        </SelectParameters>
        <DeleteParameters><asp:Parameter Name="original_Id" Type="Int32" /></DeleteParameters>
    </asp:SqlDataSource>
    <asp:HiddenField ID="Addresser" runat="server" OnInit="Addresser_Init" />
    <asp:Label ID="lbl_Total" runat="server" /><br />
    日期<asp:TextBox ID="Date1" runat="server" OnInit="Date1_Init" />至<asp:TextBox ID="Date2" runat="server" OnInit="Date2_Init" />
    分类<asp:DropDownList ID="ddl_Kind" runat="server" AutoPostBack="true" OnSelectedIndexChanged="CleanKeyword" AppendDataBoundItems="true"
        DataSource='<%# RenlaTia.Lib.MyCode("RenlaTia_LoreKind", "") %>' DataTextField="Name" DataValueField="Code"><asp:ListItem Value="">全部</asp:ListItem></asp:DropDownList>
    <asp:CheckBoxList ID="cbl_Limit" runat="server" RepeatLayout="Flow"><asp:ListItem Value="1">仅已发布</asp:ListItem></asp:CheckBoxList>
    <asp:Label ID="Label13" runat="server" Text="关键字" /><asp:TextBox ID="tbx_Keyword" runat="server" />
    <asp:Button ID="btnSearch" runat="server" Text="查询" />
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" DataKeyNames="Id,Subject" DataSourceID="SqlDataSource1" OnDataBound="GridView1_DataBound">
        <Columns>
            <asp:TemplateField><ItemTemplate><asp:CheckBox ID="cbxCheck" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:HyperLinkField HeaderText="标题" DataTextField="Subject" DataNavigateUrlFields="Id" DataNavigateUrlFormatString="../View.aspx?id={0}" />
            <asp:BoundField HeaderText="分类" DataField="KindName" />
            <asp:BoundField HeaderText="发布人" DataField="AddresserText" />
            <asp:BoundField HeaderText="日期" DataField="SendTime" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
            <asp:BoundField HeaderText="阅读" DataField="ViewAmount" />
        </Columns>
        <PagerTemplate>
            <asp:LinkButton ID="lbtDeleteAll" runat="server" Text="删除所选" OnClick="lbtDeleteAll_Click" OnClientClick="return confirm('确定删除所选记录？');" />
            <asp:DropDownList ID="ddlPageSize" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged">
                <asp:ListItem Value="10">每页10条</asp:ListItem><asp:ListItem Value="20">每页20条</asp:ListItem><asp:ListItem Value="50">每页50条</asp:ListItem>
            </asp:DropDownList>
            <asp:DropDownList ID="ddlPageIndex" runat="server" AutoPostBack="true" OnInit="ddlPageIndex_Init" OnSelectedIndexChanged="ddlPageIndex_SelectedIndexChanged" />
        </PagerTemplate>
    </asp:GridView>
    </form>
</body>
</html>
