<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Template.aspx.cs" Inherits="RenlaTia.App.OA.Archive.Template" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
            SelectCommand="SELECT Id, Name, OrderNo, Censor, Url, Target, ImageType FROM RenlaTia_Template WHERE Code = @Code"
            InsertCommand="INSERT INTO RenlaTia_Template (ParentId, Code, Name, OrderNo, Censor, Url, Target, ImageType, Image, RuleManage) SELECT @ParentId, @Code, @Name, @OrderNo, @Censor, @Url, @Target, @ImageType, @Image, RuleManage FROM RenlaTia_Template WHERE Id = @ParentId"
            UpdateCommand="UPDATE RenlaTia_Template SET Name = @Name, OrderNo = @OrderNo, Censor = @Censor, ImageType = NULLIF(ISNULL(@ImageType, ImageType), 'NULL'), Image = CASE WHEN @ImageType IS NULL THEN Image ELSE @Image END, Url = CASE WHEN @ImageType IS NULL THEN Url ELSE @Url END, Target = CASE WHEN @ImageType IS NULL THEN Target ELSE @Target END WHERE Id = @Id"
            DeleteCommand="DELETE FROM RenlaTia_Template WHERE Id = @Id"
            OnInserting="SqlDataSource1_ImageData" OnUpdating="SqlDataSource1_ImageData">
            <SelectParameters>
                <asp:ControlParameter ControlID="TreeView1" Name="Code" PropertyName="SelectedValue" />
            </SelectParameters>
            <InsertParameters>
                <asp:Parameter Name="ParentId" Type="Int32" />
                <asp:Parameter Name="Code" />
                <asp:Parameter Name="Url" />
                <asp:Parameter Name="Target" />
                <asp:Parameter Name="ImageType" />
            </InsertParameters>
            <UpdateParameters>
                <asp:Parameter Name="Url" />
                <asp:Parameter Name="Target" />
                <asp:Parameter Name="ImageType" />
            </UpdateParameters>
        </asp:SqlDataSource>
        <asp:TreeView ID="TreeView1" runat="server" OnSelectedNodeChanged="TreeView1_SelectedNodeChanged"></asp:TreeView>
        <asp:Label ID="lbl_SysMsg" runat="server"></asp:Label>
        <asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="Id"
            OnItemInserting="FormView1_ItemInserting" OnItemInserted="FormView1_ItemInserted" OnItemUpdating="FormView1_ItemUpdating"
            OnItemUpdated="FormView1_ItemUpdated" OnItemDeleted="FormView1_ItemDeleted">
            <ItemTemplate>
                <asp:Label ID="NameLabel" runat="server" Text='<%# Eval("Name") %>'></asp:Label>
                <asp:Label ID="UrlLabel" runat="server" Text='<%# Eval("Url") %>'></asp:Label>
                <asp:LinkButton ID="EditButton" runat="server" CommandName="Edit">修改</asp:LinkButton>
                <asp:LinkButton ID="DeleteButton" runat="server" CommandName="Delete">删除</asp:LinkButton>
                <asp:LinkButton ID="NewButton" runat="server" CommandName="New">增加</asp:LinkButton>
            </ItemTemplate>
            <EditItemTemplate>
                名称 <asp:TextBox ID="NameTextBox" runat="server" Text='<%# Bind("Name") %>' OnInit="NameTextBox_Init"></asp:TextBox>
                排序 <asp:TextBox ID="OrderNoTextBox" runat="server" Text='<%# Bind("OrderNo") %>'></asp:TextBox>
                <asp:CheckBox ID="cbx_Censor" runat="server" Checked='<%# Bind("Censor") %>' Text="启用" />
                文件 <asp:TextBox ID="UrlTextBox" runat="server" Text='<%# Eval("Url") %>' OnInit="Readonly_Init"></asp:TextBox>
                <asp:FileUpload ID="fupImage" runat="server" />
                <asp:CheckBox ID="cbxImageEmpty" runat="server" Text="清除文件" />
                <asp:Button ID="UpdateButton" runat="server" CommandName="Update" Text="保存" />
                <asp:Button ID="CancelButton" runat="server" CommandName="Cancel" Text="取消" CausesValidation="False" />
            </EditItemTemplate>
            <InsertItemTemplate>
                名称 <asp:TextBox ID="NameTextBox" runat="server" Text='<%# Bind("Name") %>' OnInit="NameTextBox_Init"></asp:TextBox>
                排序 <asp:TextBox ID="OrderNoTextBox" runat="server" Text='<%# Bind("OrderNo") %>' OnInit="OrderNoTextBox_Init"></asp:TextBox>
                <asp:CheckBox ID="cbx_Censor" runat="server" Checked='<%# Bind("Censor") %>' OnInit="cbx_Censor_Init" Text="启用" />
                <asp:FileUpload ID="fupImage" runat="server" />
                <asp:Button ID="InsertButton" runat="server" CommandName="Insert" Text="保存" />
                <asp:Button ID="CancelButton" runat="server" CommandName="Cancel" Text="取消" CausesValidation="False" />
            </InsertItemTemplate>
        </asp:FormView>
    </form>
</body>
</html>
