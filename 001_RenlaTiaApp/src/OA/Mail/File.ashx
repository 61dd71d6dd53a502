<%@ WebHandler Language="C#" Class="RenlaTia.App.OA.Mail.File" %>
