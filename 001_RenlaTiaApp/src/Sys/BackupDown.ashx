<%@ WebHandler Language="C#" Class="RenlaTia.App.Sys.BackupDown" %>
