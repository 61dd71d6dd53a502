-- Affairs (workflow): the flows and their nodes (RenlaTia_AffairKind), the affairs (RenlaTia_Affair), and a seed flow.
-- A flow is a kind row with a 4-char Code and ParentId 0; its nodes have Codes of the flow's code plus 4 chars each.
CREATE TABLE RenlaTia_AffairKind (
    Id int IDENTITY(1,1) PRIMARY KEY, ParentId int NOT NULL DEFAULT 0, Code nvarchar(50) NOT NULL, Name nvarchar(50) NOT NULL,
    OrderNo int NOT NULL DEFAULT 0, Priority int NOT NULL DEFAULT 0, Target nvarchar(250) NULL, Url nvarchar(250) NULL,
    RuleManage nvarchar(max) NULL, RuleManageText nvarchar(max) NULL, RuleWrite nvarchar(max) NULL, RuleWriteText nvarchar(max) NULL,
    RuleRead nvarchar(max) NULL, RuleReadText nvarchar(max) NULL, RuleModify bit NULL, RuleModifyText bit NULL,
    RuleList nvarchar(50) NULL, RuleListText nvarchar(50) NULL, Total int NULL, Censor bit NOT NULL DEFAULT 1,
    Comment nvarchar(max) NULL, Memo nvarchar(max) NULL, Image image NULL, ImageType nvarchar(50) NULL)
GO
CREATE TABLE RenlaTia_Affair (
    Id int IDENTITY(1,1) PRIMARY KEY, Kind nvarchar(50) NULL, Team nvarchar(250) NULL, OrderNo nvarchar(50) NULL,
    Title nvarchar(250) NULL, Subject nvarchar(250) NULL, Body nvarchar(max) NULL, Memo nvarchar(max) NULL, Comment nvarchar(max) NULL,
    Addresser nvarchar(50) NULL, AddresserText nvarchar(50) NULL, Recipients nvarchar(max) NULL, RecipientsText nvarchar(max) NULL,
    RuleRead nvarchar(max) NULL, RuleReadText nvarchar(max) NULL, Censor bit NOT NULL DEFAULT 0, SendTime datetime NOT NULL DEFAULT (getdate()),
    ViewAmount int NOT NULL DEFAULT 0, ViewTime datetime NULL, RevertAmount int NOT NULL DEFAULT 0, RevertTime datetime NULL,
    File0 image NULL, File0Name nvarchar(250) NULL, File0Type nvarchar(250) NULL, File0Size int NOT NULL DEFAULT 0,
    File1 image NULL, File1Name nvarchar(250) NULL, File1Type nvarchar(250) NULL, File1Size int NOT NULL DEFAULT 0,
    File2 image NULL, File2Name nvarchar(250) NULL, File2Type nvarchar(250) NULL, File2Size int NOT NULL DEFAULT 0,
    File3 image NULL, File3Name nvarchar(250) NULL, File3Type nvarchar(250) NULL, File3Size int NOT NULL DEFAULT 0,
    File4 image NULL, File4Name nvarchar(250) NULL, File4Type nvarchar(250) NULL, File4Size int NOT NULL DEFAULT 0,
    File5 image NULL, File5Name nvarchar(250) NULL, File5Type nvarchar(250) NULL, File5Size int NOT NULL DEFAULT 0,
    File6 image NULL, File6Name nvarchar(250) NULL, File6Type nvarchar(250) NULL, File6Size int NOT NULL DEFAULT 0,
    File7 image NULL, File7Name nvarchar(250) NULL, File7Type nvarchar(250) NULL, File7Size int NOT NULL DEFAULT 0,
    File8 image NULL, File8Name nvarchar(250) NULL, File8Type nvarchar(250) NULL, File8Size int NOT NULL DEFAULT 0,
    File9 image NULL, File9Name nvarchar(250) NULL, File9Type nvarchar(250) NULL, File9Size int NOT NULL DEFAULT 0)
GO
-- Seed flow 0001: the administrator may start it, handle each node and manage it; node 2 jumps to node 3 (its Target).
INSERT INTO RenlaTia_AffairKind (ParentId, Code, Name, OrderNo, Priority, RuleManage, RuleManageText, RuleWrite, RuleWriteText, RuleModify, RuleModifyText, RuleList, RuleListText, Comment, Memo)
    VALUES (0, '0001', N'请示报告', 1, 0, 'admin', N'管理员', 'admin', N'管理员', 1, 1, '0001', N'请示', N'请填写请示事由', N'<table><tr><td>事由</td><td>{}</td></tr></table>')
INSERT INTO RenlaTia_AffairKind (ParentId, Code, Name, OrderNo, Priority, RuleWrite, RuleWriteText, RuleModify, RuleModifyText, Comment)
    VALUES (1, '00010001', N'部门审核', 1, 0, 'admin', N'管理员', 1, 0, N'请审核')
INSERT INTO RenlaTia_AffairKind (ParentId, Code, Name, OrderNo, Priority, Target, RuleWrite, RuleWriteText, RuleModify, RuleModifyText, Comment)
    VALUES (1, '00010002', N'领导审批', 2, 1, '00010003', 'admin', N'管理员', 0, 0, N'请审批')
INSERT INTO RenlaTia_AffairKind (ParentId, Code, Name, OrderNo, Priority, RuleWrite, RuleWriteText, RuleRead, RuleReadText, RuleModify, RuleModifyText, Comment)
    VALUES (1, '00010003', N'办公室归档', 3, 0, 'admin', N'管理员', 'admin', N'管理员', 0, 1, N'请归档')
GO
