<%@ WebHandler Language="C#" Class="RenlaTia.App.OA.Lore.Adm.Upload" %>
