<%@ WebHandler Language="C#" Class="RenlaTia.App.OA.Report.File" %>
