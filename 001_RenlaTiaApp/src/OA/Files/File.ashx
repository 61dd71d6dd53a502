<%@ WebHandler Language="C#" CodeBehind="File.ashx.cs" Class="RenlaTia.App.OA.Files.File" %>
