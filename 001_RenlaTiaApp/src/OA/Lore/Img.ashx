<%@ WebHandler Language="C#" Class="RenlaTia.App.OA.Lore.Img" %>
