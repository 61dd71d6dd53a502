<%@ WebHandler Language="C#" CodeBehind="File.ashx.cs" Class="RenlaTia.App.OA.Archive.File" %>
