-- Knowledge base (OA/Lore): kinds and items with up to ten attachments.
CREATE TABLE RenlaTia_LoreKind (
    Id int IDENTITY(1,1) PRIMARY KEY, ParentId int NOT NULL DEFAULT 0, Code nvarchar(50) NOT NULL, Name nvarchar(50) NOT NULL,
    Comment nvarchar(250) NULL, OrderNo int NOT NULL DEFAULT 999, Total int NULL, Censor bit NOT NULL DEFAULT 1,
    RuleRead nvarchar(max) NULL, RuleReadText nvarchar(max) NULL, RuleWrite nvarchar(max) NULL, RuleWriteText nvarchar(max) NULL,
    RuleModify nvarchar(max) NULL, RuleModifyText nvarchar(max) NULL, RuleManage nvarchar(max) NULL, RuleManageText nvarchar(max) NULL)
GO
CREATE TABLE RenlaTia_Lore (
    Id int IDENTITY(1,1) PRIMARY KEY, Kind nvarchar(50) NULL, Subject nvarchar(250) NULL, Body nvarchar(max) NULL,
    Addresser nvarchar(50) NULL, AddresserText nvarchar(50) NULL, SendTime datetime NOT NULL DEFAULT (getdate()),
    Recipients nvarchar(max) NULL, Censor bit NOT NULL DEFAULT 1, Priority bit NOT NULL DEFAULT 0,
    RuleList nvarchar(max) NULL, RuleRead nvarchar(max) NULL, RuleReadText nvarchar(max) NULL,
    ViewAmount int NOT NULL DEFAULT 0, ViewTime datetime NULL,
    File0 image NULL, File0Name nvarchar(250) NULL, File0Type nvarchar(250) NULL, File0Size int NULL,
    File1 image NULL, File1Name nvarchar(250) NULL, File1Type nvarchar(250) NULL, File1Size int NULL,
    File2 image NULL, File2Name nvarchar(250) NULL, File2Type nvarchar(250) NULL, File2Size int NULL,
    File3 image NULL, File3Name nvarchar(250) NULL, File3Type nvarchar(250) NULL, File3Size int NULL,
    File4 image NULL, File4Name nvarchar(250) NULL, File4Type nvarchar(250) NULL, File4Size int NULL,
    File5 image NULL, File5Name nvarchar(250) NULL, File5Type nvarchar(250) NULL, File5Size int NULL,
    File6 image NULL, File6Name nvarchar(250) NULL, File6Type nvarchar(250) NULL, File6Size int NULL,
    File7 image NULL, File7Name nvarchar(250) NULL, File7Type nvarchar(250) NULL, File7Size int NULL,
    File8 image NULL, File8Name nvarchar(250) NULL, File8Type nvarchar(250) NULL, File8Size int NULL,
    File9 image NULL, File9Name nvarchar(250) NULL, File9Type nvarchar(250) NULL, File9Size int NULL)
GO
INSERT INTO RenlaTia_LoreKind (ParentId, Code, Name, OrderNo, RuleManage, RuleManageText) VALUES (0, '0001', N'知识库', 1, 'admin', N'管理员')
GO
