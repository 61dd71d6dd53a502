<%@ WebHandler Language="C#" CodeBehind="Img.ashx.cs" Class="RenlaTia.App.OA.News.Img" %>
