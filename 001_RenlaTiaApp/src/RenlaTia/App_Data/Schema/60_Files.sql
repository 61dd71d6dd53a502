-- File cabinet (OA/Files) and news (OA/News), and dbo.MaxUnit (as Web.Lib.MaxUnit) for the file lists.
CREATE TABLE RenlaTia_FileKind (
    Id int IDENTITY(1,1) PRIMARY KEY, Code nvarchar(50) NOT NULL, Name nvarchar(50) NOT NULL, OrderNo int NOT NULL DEFAULT 999,
    RuleRead nvarchar(max) NULL, RuleWrite nvarchar(max) NULL, RuleManage nvarchar(50) NULL, RuleManageText nvarchar(50) NULL)
GO
CREATE TABLE RenlaTia_File (
    Id int IDENTITY(1,1) PRIMARY KEY, Kind nvarchar(50) NULL, Subject nvarchar(250) NULL, Team nvarchar(50) NULL,
    Body nvarchar(max) NULL, BodySize int NULL, Addresser nvarchar(50) NULL, AddresserText nvarchar(50) NULL,
    RuleManage nvarchar(50) NULL, RuleModify nvarchar(50) NULL, SendTime datetime NOT NULL DEFAULT (getdate()), Censor bit NOT NULL DEFAULT 0,
    File0 image NULL, File0Name nvarchar(250) NULL, File0Type nvarchar(250) NULL, File0Size int NULL,
    File1Size int NULL, File2Size int NULL, File3Size int NULL, File4Size int NULL, File5Size int NULL,
    File6Size int NULL, File7Size int NULL, File8Size int NULL, File9Size int NULL,
    ViewAmount int NOT NULL DEFAULT 0, ViewTime datetime NULL, RuleRead nvarchar(max) NULL, RuleReadText nvarchar(max) NULL)
GO
CREATE TABLE RenlaTia_NewsKind (
    Id int IDENTITY(1,1) PRIMARY KEY, Code nvarchar(50) NOT NULL, Name nvarchar(50) NOT NULL, RuleRead nvarchar(max) NULL)
GO
CREATE TABLE RenlaTia_News (
    Id int IDENTITY(1,1) PRIMARY KEY, Kind nvarchar(50) NULL, Subject nvarchar(250) NULL, AddresserText nvarchar(50) NULL,
    SendTime datetime NOT NULL DEFAULT (getdate()), RevertTime datetime NULL, Censor bit NOT NULL DEFAULT 1,
    RuleList nvarchar(max) NULL, RuleRead nvarchar(max) NULL, File0 image NULL, File0Type nvarchar(250) NULL)
GO
CREATE FUNCTION dbo.MaxUnit (@Size bigint)
RETURNS nvarchar(50)
AS
BEGIN
    DECLARE @Value float, @Unit int
    SET @Value = @Size
    SET @Unit = 0
    WHILE @Value >= 1024 AND @Unit < 4
    BEGIN
        SET @Value = @Value / 1024
        SET @Unit = @Unit + 1
    END
    RETURN CONVERT(nvarchar(50), FLOOR(@Value * 100 + 0.5) / 100) + CASE @Unit WHEN 0 THEN 'B' WHEN 1 THEN 'KB' WHEN 2 THEN 'MB' WHEN 3 THEN 'GB' ELSE 'TB' END
END
GO
INSERT INTO RenlaTia_FileKind (Code, Name, OrderNo, RuleRead, RuleWrite, RuleManage, RuleManageText) VALUES ('0001', N'个人文件', 1, 'admin', 'admin', 'admin', N'管理员')
INSERT INTO RenlaTia_NewsKind (Code, Name) VALUES ('0001', N'新闻')
GO
