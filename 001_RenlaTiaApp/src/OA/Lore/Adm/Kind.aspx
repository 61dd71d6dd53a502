<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Kind.aspx.cs" Inherits="RenlaTia.App.OA.Lore.Adm.Kind" %>
<html>
<head runat="server"><title>知识分类</title></head>
<body>
    <form id="form1" runat="server">
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>" OldValuesParameterFormatString="original_{0}"
        SelectCommand="SELECT Code, Name, OrderNo, Total, Censor, RuleRead, RuleReadText, RuleWrite, RuleWriteText, RuleModify, RuleModifyText, RuleManage, RuleManageText FROM RenlaTia_LoreKind WHERE Code = @Code"
        InsertCommand="INSERT INTO RenlaTia_LoreKind (ParentId, Code, Name, OrderNo, Total, Censor, RuleRead, RuleReadText, RuleWrite, RuleWriteText, RuleModify, RuleModifyText, RuleManage, RuleManageText) VALUES (@ParentId, @Code, @Name, @OrderNo, @Total, @Censor, @RuleRead, @RuleReadText, @RuleWrite, @RuleWriteText, @RuleModify, @RuleModifyText, @RuleManage, @RuleManageText)"
        UpdateCommand="UPDATE RenlaTia_LoreKind SET Name = @Name, OrderNo = @OrderNo, Total = @Total, Censor = @Censor, RuleRead = @RuleRead, RuleReadText = @RuleReadText, RuleWrite = @RuleWrite, RuleWriteText = @RuleWriteText, RuleModify = @RuleModify, RuleModifyText = @RuleModifyText, RuleManage = @RuleManage, RuleManageText = @RuleManageText WHERE Code = @original_Code"
        DeleteCommand="DELETE FROM RenlaTia_LoreKind WHERE Code LIKE @original_Code + '%'">
        <SelectParameters><asp:ControlParameter Name="Code" ControlID="TreeView1" PropertyName="SelectedValue" /></SelectParameters>
        <InsertParameters>
            <asp:Parameter Name="ParentId" Type="Int32" />
            <asp:Parameter Name="Code" />
            <asp:Parameter Name="Name" />
            <asp:Parameter Name="OrderNo" Type="Int32" />
            <asp:Parameter Name="Total" Type="Int32" />
            <asp:Parameter Name="Censor" Type="Boolean" />
            <asp:Parameter Name="RuleRead" />
            <asp:Parameter Name="RuleReadText" />
            <asp:Parameter Name="RuleWrite" />
            <asp:Parameter Name="RuleWriteText" />
            <asp:Parameter Name="RuleModify" />
            <asp:Parameter Name="RuleModifyText" />
            <asp:Parameter Name="RuleManage" />
            <asp:Parameter Name="RuleManageText" />
        </InsertParameters>
        <UpdateParameters><asp:Parameter Name="OrderNo" Type="Int32" /><asp:Parameter Name="Total" Type="Int32" /><asp:Parameter Name="Censor" Type="Boolean" /></UpdateParameters>
    </asp:SqlDataSource>
    <asp:TreeView ID="TreeView1" runat="server" />
    <asp:FormView ID="FormView1" runat="server" DataKeyNames="Code" DataSourceID="SqlDataSource1" DefaultMode="Edit"
        OnItemInserting="FormView1_ItemInserting" OnItemInserted="FormView1_ItemInserted" OnItemUpdated="FormView1_ItemUpdated"
        OnItemDeleting="FormView1_ItemDeleting" OnItemDeleted="FormView1_ItemDeleted">
        <EditItemTemplate>
            名称<asp:TextBox ID="tbxName" runat="server" Text='<%# Bind("Name") %>' OnInit="NameTextBox_Init" /><br />
            排序<asp:TextBox ID="tbxOrderNo" runat="server" Text='<%# Bind("OrderNo") %>' /><br />
            数量<asp:TextBox ID="tbxTotal" runat="server" Text='<%# Bind("Total") %>' /><br />
            启用<asp:CheckBox ID="cbxCensor" runat="server" Checked='<%# Bind("Censor") %>' /><br />
            阅读<asp:TextBox ID="tbxRead" runat="server" Text='<%# Bind("RuleReadText") %>' OnInit="Readonly_Init" /><asp:HiddenField ID="hdfRead" runat="server" Value='<%# Bind("RuleRead") %>' /><asp:Button ID="ibtRead" runat="server" Text="选择" OnClientClick="parent.popup(window.frameElement.contentWindow,'选择人员','../../../com/SelectUser.aspx',[this.id.replace('ibtRead','hdfRead'),this.id.replace('ibtRead','tbxRead')]);return false;" /><br />
            发布<asp:TextBox ID="tbxWrite" runat="server" Text='<%# Bind("RuleWriteText") %>' OnInit="Readonly_Init" /><asp:HiddenField ID="hdfWrite" runat="server" Value='<%# Bind("RuleWrite") %>' /><asp:Button ID="ibtWrite" runat="server" Text="选择" OnClientClick="parent.popup(window.frameElement.contentWindow,'选择人员','../../../com/SelectUser.aspx',[this.id.replace('ibtWrite','hdfWrite'),this.id.replace('ibtWrite','tbxWrite')]);return false;" /><br />
            修改<asp:TextBox ID="tbxModify" runat="server" Text='<%# Bind("RuleModifyText") %>' OnInit="Readonly_Init" /><asp:HiddenField ID="hdfModify" runat="server" Value='<%# Bind("RuleModify") %>' /><asp:Button ID="ibtModify" runat="server" Text="选择" OnClientClick="parent.popup(window.frameElement.contentWindow,'选择人员','../../../com/SelectUser.aspx',[this.id.replace('ibtModify','hdfModify'),this.id.replace('ibtModify','tbxModify')]);return false;" /><br />
            管理<asp:TextBox ID="tbxManage" runat="server" Text='<%# Bind("RuleManageText") %>' OnInit="Readonly_Init" /><asp:HiddenField ID="hdfManage" runat="server" Value='<%# Bind("RuleManage") %>' /><asp:Button ID="ibtManage" runat="server" Text="选择" OnClientClick="parent.popup(window.frameElement.contentWindow,'选择人员','../../../com/SelectUser.aspx',[this.id.replace('ibtManage','hdfManage'),this.id.replace('ibtManage','tbxManage')]);return false;" /><br />
            <asp:Button ID="btnUpdate" runat="server" CommandName="Update" Text="保存" />
            <asp:Button ID="btnNew" runat="server" CommandName="New" Text="增加下级" CausesValidation="false" />
            <asp:Button ID="btnDelete" runat="server" CommandName="Delete" Text="删除" OnClientClick="return confirm('确定删除当前分类？');" />
        </EditItemTemplate>
        <InsertItemTemplate>
            名称<asp:TextBox ID="tbxName" runat="server" Text='<%# Bind("Name") %>' OnInit="NameTextBox_Init" /><br />
            排序<asp:TextBox ID="tbxOrderNo" runat="server" Text='<%# Bind("OrderNo") %>' OnInit="OrderNoTextBox_Init" /><br />
            数量<asp:TextBox ID="tbxTotal" runat="server" Text='<%# Bind("Total") %>' /><br />
            启用<asp:CheckBox ID="cbxCensor" runat="server" Checked='<%# Bind("Censor") %>' OnInit="cbx_Censor_Init" /><br />
            阅读<asp:TextBox ID="tbxRead" runat="server" Text='<%# Bind("RuleReadText") %>' OnInit="Readonly_Init" /><asp:HiddenField ID="hdfRead" runat="server" Value='<%# Bind("RuleRead") %>' /><asp:Button ID="ibtRead" runat="server" Text="选择" OnClientClick="parent.popup(window.frameElement.contentWindow,'选择人员','../../../com/SelectUser.aspx',[this.id.replace('ibtRead','hdfRead'),this.id.replace('ibtRead','tbxRead')]);return false;" /><br />
            发布<asp:TextBox ID="tbxWrite" runat="server" Text='<%# Bind("RuleWriteText") %>' OnInit="Readonly_Init" /><asp:HiddenField ID="hdfWrite" runat="server" Value='<%# Bind("RuleWrite") %>' /><asp:Button ID="ibtWrite" runat="server" Text="选择" OnClientClick="parent.popup(window.frameElement.contentWindow,'选择人员','../../../com/SelectUser.aspx',[this.id.replace('ibtWrite','hdfWrite'),this.id.replace('ibtWrite','tbxWrite')]);return false;" /><br />
            修改<asp:TextBox ID="tbxModify" runat="server" Text='<%# Bind("RuleModifyText") %>' OnInit="Readonly_Init" /><asp:HiddenField ID="hdfModify" runat="server" Value='<%# Bind("RuleModify") %>' /><asp:Button ID="ibtModify" runat="server" Text="选择" OnClientClick="parent.popup(window.frameElement.contentWindow,'选择人员','../../../com/SelectUser.aspx',[this.id.replace('ibtModify','hdfModify'),this.id.replace('ibtModify','tbxModify')]);return false;" /><br />
            管理<asp:TextBox ID="tbxManage" runat="server" Text='<%# Bind("RuleManageText") %>' OnInit="Readonly_Init" /><asp:HiddenField ID="hdfManage" runat="server" Value='<%# Bind("RuleManage") %>' /><asp:Button ID="ibtManage" runat="server" Text="选择" OnClientClick="parent.popup(window.frameElement.contentWindow,'选择人员','../../../com/SelectUser.aspx',[this.id.replace('ibtManage','hdfManage'),this.id.replace('ibtManage','tbxManage')]);return false;" /><br />
            <asp:Button ID="btnInsert" runat="server" CommandName="Insert" Text="增加" />
            <asp:Button ID="btnCancel" runat="server" CommandName="Cancel" Text="取消" CausesValidation="false" />
        </InsertItemTemplate>
    </asp:FormView>
    </form>
</body>
</html>
