<%@ WebHandler Language="C#" CodeBehind="Upload.ashx.cs" Class="RenlaTia.App.OA.Archive.Upload" %>
