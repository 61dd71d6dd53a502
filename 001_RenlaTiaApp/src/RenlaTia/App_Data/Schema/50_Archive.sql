-- Archive (OA/Archive): kinds, documents and uploaded files, and the templates.
CREATE TABLE RenlaTia_ArchiveKind (
    Id int IDENTITY(1,1) PRIMARY KEY, ParentId int NOT NULL DEFAULT 0, Code nvarchar(50) NOT NULL, Name nvarchar(50) NOT NULL,
    Censor bit NOT NULL DEFAULT 1, RuleRead nvarchar(max) NULL, RuleWrite nvarchar(max) NULL, RuleManage nvarchar(50) NULL)
GO
CREATE TABLE RenlaTia_Archive (
    Id int IDENTITY(1,1) PRIMARY KEY, Kind nvarchar(50) NULL, Subject nvarchar(250) NULL, Team nvarchar(50) NULL,
    Body nvarchar(max) NULL, BodySize int NULL, Addresser nvarchar(50) NULL, AddresserText nvarchar(50) NULL,
    SendTime datetime NOT NULL DEFAULT (getdate()), Censor bit NOT NULL DEFAULT 0,
    File0 image NULL, File0Name nvarchar(250) NULL, File0Type nvarchar(250) NULL, File0Size int NULL,
    ViewAmount int NOT NULL DEFAULT 0, ViewTime datetime NULL, RuleRead nvarchar(max) NULL, RuleReadText nvarchar(max) NULL)
GO
CREATE TABLE RenlaTia_Template (
    Id int IDENTITY(1,1) PRIMARY KEY, ParentId int NOT NULL DEFAULT 0, Code nvarchar(50) NOT NULL, Name nvarchar(50) NOT NULL,
    OrderNo int NOT NULL DEFAULT 999, Censor bit NOT NULL DEFAULT 1, Url nvarchar(250) NULL, Target nvarchar(50) NULL,
    ImageType nvarchar(250) NULL, Image image NULL, RuleManage nvarchar(max) NULL)
GO
INSERT INTO RenlaTia_ArchiveKind (ParentId, Code, Name, RuleRead, RuleWrite, RuleManage) VALUES (0, '0001', N'档案', 'admin', 'admin', 'admin')
INSERT INTO RenlaTia_Template (ParentId, Code, Name, OrderNo, RuleManage) VALUES (0, '0001', N'模板', 1, 'admin')
GO
