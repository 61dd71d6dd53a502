<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="Lore.aspx.cs" Inherits="Web.App.OA.Lore.Lore" %>
