<%@ WebHandler Language="C#" CodeBehind="Seal.ashx.cs" Class="RenlaTia.App.OA.Affair.Seal" %>
