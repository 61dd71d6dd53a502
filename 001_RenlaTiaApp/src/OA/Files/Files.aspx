<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Files.aspx.cs" Inherits="RenlaTia.App.OA.Files.Files" %>
