<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Setting.aspx.cs" Inherits="RenlaTia.App.OA.Mail.Setting" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Image ID="Image7" runat="server" ImageUrl="~/Content/Images/renlatia/iconMailSetting.png" AlternateText="邮件设置" />
        <asp:HiddenField ID="UserName" runat="server" OnInit="UserName_Init" />
        <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:ConnRenlaTia %>" OldValuesParameterFormatString="original_{0}"
            SelectCommand="SELECT Id, Owner, Email, POP3_Server, POP3_Port, POP3_UserName, POP3_Password, SMTP_Server, SMTP_Port, SMTP_Login, SMTP_UserName, SMTP_Password, SMTP_SavePass, SMTP_SPA, Timeout FROM RenlaTia_MailSetting WHERE Owner = @Owner"
            InsertCommand="INSERT INTO RenlaTia_MailSetting (Owner, Email, POP3_Server, POP3_Port, POP3_UserName, POP3_Password, SMTP_Server, SMTP_Port, SMTP_Login, SMTP_UserName, SMTP_Password, SMTP_SavePass, SMTP_SPA, Timeout) VALUES (@Owner, @Email, @POP3_Server, @POP3_Port, @POP3_UserName, @POP3_Password, @SMTP_Server, @SMTP_Port, @SMTP_Login, @SMTP_UserName, @SMTP_Password, @SMTP_SavePass, @SMTP_SPA, @Timeout)"
            UpdateCommand="UPDATE RenlaTia_MailSetting SET Email = @Email, POP3_Server = @POP3_Server, POP3_Port = @POP3_Port, POP3_UserName = @POP3_UserName, POP3_Password = @POP3_Password, SMTP_Server = @SMTP_Server, SMTP_Port = @SMTP_Port, SMTP_Login = @SMTP_Login, SMTP_UserName = @SMTP_UserName, SMTP_Password = @SMTP_Password, SMTP_SavePass = @SMTP_SavePass, SMTP_SPA = @SMTP_SPA, Timeout = @Timeout WHERE Id = @original_Id AND Owner = @Owner">
            <SelectParameters>
                <asp:ControlParameter ControlID="UserName" Name="Owner" PropertyName="Value" />
            </SelectParameters>
            <UpdateParameters>
                <asp:ControlParameter ControlID="UserName" Name="Owner" PropertyName="Value" />
            </UpdateParameters>
        </asp:SqlDataSource>
        <asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource2" DataKeyNames="Id" DefaultMode="Edit" OnItemInserted="FormView1_ItemInserted">
            <EditItemTemplate>
                邮箱：<asp:TextBox ID="EmailTextBox" runat="server" Text='<%# Bind("Email") %>' />
                POP3服务器：<asp:TextBox ID="POP3_ServerTextBox" runat="server" Text='<%# Bind("POP3_Server") %>' />
                端口：<asp:TextBox ID="POP3_PortTextBox" runat="server" Text='<%# Bind("POP3_Port") %>' />
                用户名：<asp:TextBox ID="POP3_UserNameTextBox" runat="server" Text='<%# Bind("POP3_UserName") %>' />
                密码：<asp:TextBox ID="POP3_PasswordTextBox" runat="server" Text='<%# Bind("POP3_Password") %>' />
                SMTP服务器：<asp:TextBox ID="SMTP_ServerTextBox" runat="server" Text='<%# Bind("SMTP_Server") %>' />
                端口：<asp:TextBox ID="SMTP_PortTextBox" runat="server" Text='<%# Bind("SMTP_Port") %>' />
                <asp:CheckBox ID="SMTP_LoginCheckBox" runat="server" Checked='<%# Bind("SMTP_Login") %>' AutoPostBack="True" OnCheckedChanged="SMTP_LoginCheckBox_CheckedChanged" Text="SMTP需要登录" />
                用户名：<asp:TextBox ID="SMTP_UserNameTextBox" runat="server" Text='<%# Bind("SMTP_UserName") %>' />
                密码：<asp:TextBox ID="SMTP_PasswordTextBox" runat="server" Text='<%# Bind("SMTP_Password") %>' />
                <asp:CheckBox ID="SMTP_SavePassCheckBox" runat="server" Checked='<%# Bind("SMTP_SavePass") %>' Text="记住密码" />
                <asp:CheckBox ID="SMTP_SPACheckBox" runat="server" Checked='<%# Bind("SMTP_SPA") %>' Text="安全密码验证" />
                超时(秒)：<asp:TextBox ID="TimeoutTextBox" runat="server" Text='<%# Bind("Timeout") %>' />
                <asp:Button ID="UpdateButton" runat="server" CommandName="Update" Text="保存" />
            </EditItemTemplate>
            <InsertItemTemplate>
                <asp:HiddenField ID="hdf_Owner" runat="server" Value='<%# Bind("Owner") %>' OnInit="hdf_Owner_Init" />
                邮箱：<asp:TextBox ID="EmailTextBox" runat="server" Text='<%# Bind("Email") %>' />
                POP3服务器：<asp:TextBox ID="POP3_ServerTextBox" runat="server" Text='<%# Bind("POP3_Server") %>' />
                端口：<asp:TextBox ID="POP3_PortTextBox" runat="server" Text='<%# Bind("POP3_Port") %>' OnInit="POP3_PortTextBox_Init" />
                用户名：<asp:TextBox ID="POP3_UserNameTextBox" runat="server" Text='<%# Bind("POP3_UserName") %>' />
                密码：<asp:TextBox ID="POP3_PasswordTextBox" runat="server" Text='<%# Bind("POP3_Password") %>' />
                SMTP服务器：<asp:TextBox ID="SMTP_ServerTextBox" runat="server" Text='<%# Bind("SMTP_Server") %>' />
                端口：<asp:TextBox ID="SMTP_PortTextBox" runat="server" Text='<%# Bind("SMTP_Port") %>' OnInit="SMTP_PortTextBox_Init" />
                <asp:CheckBox ID="SMTP_LoginCheckBox" runat="server" Checked='<%# Bind("SMTP_Login") %>' AutoPostBack="True" OnCheckedChanged="SMTP_LoginCheckBox_CheckedChanged" Text="SMTP需要登录" />
                用户名：<asp:TextBox ID="SMTP_UserNameTextBox" runat="server" Text='<%# Bind("SMTP_UserName") %>' />
                密码：<asp:TextBox ID="SMTP_PasswordTextBox" runat="server" Text='<%# Bind("SMTP_Password") %>' />
                <asp:CheckBox ID="SMTP_SavePassCheckBox" runat="server" Checked='<%# Bind("SMTP_SavePass") %>' Text="记住密码" />
                <asp:CheckBox ID="SMTP_SPACheckBox" runat="server" Checked='<%# Bind("SMTP_SPA") %>' Text="安全密码验证" />
                超时(秒)：<asp:TextBox ID="TimeoutTextBox" runat="server" Text='<%# Bind("Timeout") %>' OnInit="TimeoutTextBox_Init" />
                <asp:Button ID="InsertButton" runat="server" CommandName="Insert" Text="保存" />
            </InsertItemTemplate>
        </asp:FormView>
    </form>
</body>
</html>
