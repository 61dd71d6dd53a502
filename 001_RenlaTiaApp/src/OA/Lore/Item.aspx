<%@ Page Language="C#" %>
<%@ Register TagPrefix="uc" TagName="LoreItem" Src="Item.ascx" %>
<html><body><form id="form1" runat="server"><uc:LoreItem ID="LoreItem" runat="server" /></form></body></html>
