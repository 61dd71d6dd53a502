<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Post.aspx.cs" Inherits="Web.App.OA.Report.Adm.Post" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
    <script type="text/javascript">
        function getTemplate(code) {
            var x = new XMLHttpRequest();
            x.open("POST", "Post.aspx/getTemplate");
            x.setRequestHeader("Content-Type", "application/json");
            x.onload = function () {
                var t = JSON.parse(JSON.parse(x.responseText).d);
                document.getElementById("hdfKind").value = code;
                document.getElementById("tbxBody").value = t.comment;
            };
            x.send(JSON.stringify({ code: code }));
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:HiddenField ID="_Id" runat="server" />
        模板 <asp:DropDownList ID="ddlTemplate" runat="server" AppendDataBoundItems="True" DataTextField="Name" DataValueField="Code"
            DataSource='<%#RenlaTia.Lib.GetTable("SELECT Code, Name FROM RenlaTia_ReportKind ORDER BY Code") %>' onchange="if (this.value) getTemplate(this.value);">
            <asp:ListItem Value="">请选择模板</asp:ListItem>
        </asp:DropDownList>
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>"
            SelectCommand="SELECT Id, Kind, Subject, Body, Recipients, RecipientsText, Addresser, AddresserText, RevertTime, Censor FROM RenlaTia_Report WHERE Id = @Id"
            InsertCommand="INSERT INTO RenlaTia_Report (Kind, Subject, Body, Recipients, RecipientsText, Addresser, AddresserText, SendTime, RevertTime, Censor) VALUES (@Kind, @Subject, @Body, @Recipients, @RecipientsText, @Addresser, @AddresserText, getdate(), @RevertTime, @Censor)"
            UpdateCommand="UPDATE RenlaTia_Report SET Kind = @Kind, Subject = @Subject, Body = @Body, Recipients = @Recipients, RecipientsText = @RecipientsText, RevertTime = @RevertTime, Censor = @Censor WHERE Id = @original_Id"
            OldValuesParameterFormatString="original_{0}">
            <SelectParameters>
                <asp:QueryStringParameter Name="Id" QueryStringField="id" Type="Int32" />
            </SelectParameters>
            <InsertParameters>
                <asp:Parameter Name="RevertTime" Type="DateTime" />
                <asp:Parameter Name="Censor" Type="Boolean" />
            </InsertParameters>
            <UpdateParameters>
                <asp:Parameter Name="RevertTime" Type="DateTime" />
                <asp:Parameter Name="Censor" Type="Boolean" />
                <asp:Parameter Name="original_Id" Type="Int32" />
            </UpdateParameters>
        </asp:SqlDataSource>
        <asp:FormView ID="FormView1" runat="server" DataKeyNames="Id" DataSourceID="SqlDataSource1" ClientIDMode="Static"
            OnItemInserted="FormView1_ItemInserted" OnItemUpdated="FormView1_ItemUpdated">
            <ItemTemplate>
                <asp:Label ID="lblSubject" runat="server" Text='<%#Eval("Subject")%>'></asp:Label>
                <asp:Label ID="lblBody" runat="server" Text='<%#Eval("Body")%>'></asp:Label>
            </ItemTemplate>
            <EditItemTemplate>
                标题 <asp:TextBox ID="tbxSubject" runat="server" Text='<%#Bind("Subject")%>' OnInit="tbxSubject_Init"></asp:TextBox>
                <asp:HiddenField ID="hdfKind" runat="server" Value='<%#Bind("Kind")%>' />
                接收人 <asp:TextBox ID="tbxRecipientsText" runat="server" Text='<%#Bind("RecipientsText")%>' OnInit="Readonly_Init"></asp:TextBox>
                <asp:HiddenField ID="hdfRecipients" runat="server" Value='<%#Bind("Recipients")%>' />
                <input type="button" value="选择" onclick="parent.popup(window.frameElement.contentWindow,'选择接收人','../../../com/SelectUser.aspx',['hdfRecipients','tbxRecipientsText']);" />
                回复期限 <asp:TextBox ID="tbxRevertTime" runat="server" Text='<%#Bind("RevertTime", "{0:d}")%>'></asp:TextBox>
                <asp:CheckBox ID="cbxCensor" runat="server" Checked='<%#Bind("Censor")%>' Text="发布" />
                <asp:TextBox ID="tbxBody" runat="server" Text='<%#Bind("Body")%>' TextMode="MultiLine"></asp:TextBox>
                <asp:Button ID="btnSave" runat="server" CommandName="Update" Text="保存" />
            </EditItemTemplate>
            <InsertItemTemplate>
                标题 <asp:TextBox ID="tbxSubject" runat="server" Text='<%#Bind("Subject")%>' OnInit="tbxSubject_Init"></asp:TextBox>
                <asp:HiddenField ID="hdfKind" runat="server" Value='<%#Bind("Kind")%>' />
                <asp:HiddenField ID="hdfAddresser" runat="server" Value='<%#Bind("Addresser")%>' OnInit="Addresser_Init" />
                <asp:HiddenField ID="hdfAddresserText" runat="server" Value='<%#Bind("AddresserText")%>' OnInit="AddresserText_Init" />
                接收人 <asp:TextBox ID="tbxRecipientsText" runat="server" Text='<%#Bind("RecipientsText")%>' OnInit="Readonly_Init"></asp:TextBox>
                <asp:HiddenField ID="hdfRecipients" runat="server" Value='<%#Bind("Recipients")%>' />
                <input type="button" value="选择" onclick="parent.popup(window.frameElement.contentWindow,'选择接收人','../../../com/SelectUser.aspx',['hdfRecipients','tbxRecipientsText']);" />
                回复期限 <asp:TextBox ID="tbxRevertTime" runat="server" Text='<%#Bind("RevertTime")%>' OnInit="tbxRevertTime_Init"></asp:TextBox>
                <asp:CheckBox ID="cbxCensor" runat="server" Checked='<%#Bind("Censor")%>' Text="发布" OnInit="cbxCensor_Init" />
                <asp:TextBox ID="tbxBody" runat="server" Text='<%#Bind("Body")%>' TextMode="MultiLine"></asp:TextBox>
                <asp:Button ID="btnSave" runat="server" CommandName="Insert" Text="保存" />
            </InsertItemTemplate>
        </asp:FormView>
        <asp:Literal ID="ltlTip" runat="server" Text="选择模板即以模板内容填写表单。"></asp:Literal>
    </form>
</body>
</html>
