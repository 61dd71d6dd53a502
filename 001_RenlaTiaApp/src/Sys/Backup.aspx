<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Backup.aspx.cs" Inherits="RenlaTia.App.Sys.Backup" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>数据备份</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:Menu ID="Menu1" runat="server" Orientation="Horizontal" OnMenuItemClick="Menu1_MenuItemClick">
            <Items>
                <asp:MenuItem Text="备份" Value="0" Selected="true" />
                <asp:MenuItem Text="还原" Value="1" />
            </Items>
        </asp:Menu>
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnWeb %>" SelectCommand="SELECT 1 AS Id" />
        <asp:MultiView ID="MultiView1" runat="server" ActiveViewIndex="0">
            <asp:View ID="View1" runat="server">
                <asp:FormView ID="FormView1" runat="server" DataSourceID="SqlDataSource1">
                    <ItemTemplate>
                        源数据库：<asp:DropDownList ID="DB" runat="server" AutoPostBack="true" OnInit="DB_Init" OnDataBound="DB_DataBound" OnSelectedIndexChanged="DB_SelectedIndexChanged" />
                        <asp:Label ID="lblSize" runat="server" />
                        <asp:RadioButtonList ID="OP" runat="server" RepeatDirection="Horizontal">
                            <asp:ListItem Text="完整备份" Value="DECLARE @DB VARCHAR(500); SET @DB = DB_NAME(); BACKUP DATABASE @DB TO DISK = '{0}' WITH {1}, {2}" Selected="true" />
                            <asp:ListItem Text="差异备份" Value="DECLARE @DB VARCHAR(500); SET @DB = DB_NAME(); BACKUP DATABASE @DB TO DISK = '{0}' WITH DIFFERENTIAL, {1}, {2}" />
                            <asp:ListItem Text="事务日志备份" Value="DECLARE @DB VARCHAR(500); SET @DB = DB_NAME(); BACKUP LOG @DB TO DISK = '{0}' WITH {1}, {2}" />
                        </asp:RadioButtonList>
                        <asp:RadioButtonList ID="INIT" runat="server" RepeatDirection="Horizontal">
                            <asp:ListItem Text="覆盖" Value="INIT" Selected="true" />
                            <asp:ListItem Text="追加" Value="NOINIT" />
                        </asp:RadioButtonList>
                        <asp:RadioButtonList ID="COMPRESSION" runat="server" RepeatDirection="Horizontal">
                            <asp:ListItem Text="压缩" Value="COMPRESSION" Selected="true" />
                            <asp:ListItem Text="不压缩" Value="NO_COMPRESSION" />
                        </asp:RadioButtonList>
                        目标文件：<asp:DropDownList ID="OBJ" runat="server" DataSource="<%# GetFiles(true) %>" OnInit="OBJ_Init" />
                        <input type="checkbox" id="DN" name="DN" />下载
                        <asp:Button ID="Run" runat="server" Text="备份" OnClick="Run_Click" />
                        <asp:Button ID="ZIP" runat="server" Text="压缩数据库" OnClick="ZIP_Click" />
                    </ItemTemplate>
                </asp:FormView>
            </asp:View>
            <asp:View ID="View2" runat="server">
                <asp:FormView ID="FormView2" runat="server" DataSourceID="SqlDataSource1">
                    <ItemTemplate>
                        目标数据库：<asp:DropDownList ID="DB2" runat="server" OnInit="DB_Init" />
                        <asp:RadioButtonList ID="OP2" runat="server" RepeatDirection="Horizontal">
                            <asp:ListItem Text="还原" Value="DECLARE @DB VARCHAR(500); SET @DB = DB_NAME(); RESTORE DATABASE @DB FROM DISK = '{0}' WITH REPLACE, {1}" Selected="true" />
                        </asp:RadioButtonList>
                        <asp:RadioButtonList ID="RECOVERY" runat="server" RepeatDirection="Horizontal">
                            <asp:ListItem Text="恢复" Value="RECOVERY" Selected="true" />
                            <asp:ListItem Text="不恢复" Value="NORECOVERY" />
                        </asp:RadioButtonList>
                        备份文件：<asp:DropDownList ID="OBJ2" runat="server" DataSource="<%# GetFiles(false) %>" />
                        <asp:Button ID="Run2" runat="server" Text="还原" OnClick="Run2_Click" />
                        <asp:Button ID="DEL" runat="server" Text="删除" OnClick="DEL_Click" OnClientClick="return confirm('您确定要删除该备份文件吗？');" />
                    </ItemTemplate>
                </asp:FormView>
            </asp:View>
        </asp:MultiView>
        <asp:Literal ID="ltlTip" runat="server" />
    </form>
</body>
</html>
