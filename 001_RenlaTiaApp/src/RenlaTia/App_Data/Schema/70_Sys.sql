-- RenlaTia OA schema: upgrade packages (~/App/Sys/Upgrade.aspx).
CREATE TABLE system_Upgrade (
    Id int IDENTITY(1,1) PRIMARY KEY, Version nvarchar(50) NOT NULL, ReleaseDate datetime NULL, UpdateDataBase ntext NULL)
GO
