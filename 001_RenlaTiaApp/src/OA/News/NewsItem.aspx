<%@ Page Language="C#" %>
<%@ Register TagPrefix="uc" TagName="NewsItem" Src="NewsItem.ascx" %>
<html><body><form id="form1" runat="server"><uc:NewsItem ID="NewsItem" runat="server" /></form></body></html>
