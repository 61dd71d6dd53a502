-- RenlaTia OA schema: system tables, the log, position tasks, and the seed rows of a first start.
CREATE TABLE system_UserKind (
    Id int IDENTITY(1,1) PRIMARY KEY, Code nvarchar(50) NOT NULL, Name nvarchar(50) NOT NULL, OrderNo int NOT NULL DEFAULT 0,
    Censor bit NOT NULL DEFAULT 1, RuleRead nvarchar(max) NULL)
GO
CREATE TABLE system_UserDetail (
    Id int IDENTITY(1,1) PRIMARY KEY, UserName nvarchar(50) NOT NULL, TrueName nvarchar(50) NOT NULL, Kind nvarchar(50) NULL,
    Station nvarchar(50) NULL, Director int NOT NULL DEFAULT 0, UserNo int NOT NULL DEFAULT 0, Censor bit NOT NULL DEFAULT 1,
    FileSize int NULL, MsgAmount int NULL, AllowIP nvarchar(250) NULL, Interest nvarchar(max) NULL,
    MailSpace bigint NOT NULL DEFAULT 0, FileSpace bigint NOT NULL DEFAULT 0)
GO
CREATE TABLE system_Applications (
    Code nvarchar(50) PRIMARY KEY, ParentCode nvarchar(50) NULL, Name nvarchar(50) NOT NULL, Url nvarchar(250) NULL,
    PhoneUrl nvarchar(250) NULL, Target nvarchar(50) NULL, IconType nvarchar(50) NULL, Roles nvarchar(250) NULL,
    Args nvarchar(250) NULL, Number int NOT NULL DEFAULT 0, Enable bit NOT NULL DEFAULT 1, Phone bit NOT NULL DEFAULT 0)
GO
CREATE TABLE system_UserTask (
    Id int IDENTITY(1,1) PRIMARY KEY, Station nvarchar(50) NULL, StationText nvarchar(50) NULL, Name nvarchar(250) NOT NULL,
    Description ntext NULL, Cycle nvarchar(50) NULL, BeginDate datetime NULL, EndDate datetime NULL, OrderId nvarchar(50) NULL,
    RuleWrite nvarchar(max) NULL, FinishDate datetime NULL)
GO
CREATE TABLE RenlaTia_Task (
    Id int IDENTITY(1,1) PRIMARY KEY, Station nvarchar(50) NULL, StationText nvarchar(50) NULL, Name nvarchar(250) NOT NULL,
    Description ntext NULL, Cycle nvarchar(50) NULL, BeginDate datetime NULL, EndDate datetime NULL, OrderId nvarchar(50) NULL)
GO
CREATE TABLE system_Licenses (
    Id int IDENTITY(1,1) PRIMARY KEY, ProductCode nvarchar(50) NOT NULL, ProductName nvarchar(50) NOT NULL, RegName nvarchar(100) NULL,
    RegCode nvarchar(250) NULL, Licenses nvarchar(50) NULL, ExpiredDate nvarchar(50) NULL, Upgrade bit NOT NULL DEFAULT 0)
GO
CREATE TABLE system_Log (
    Id int IDENTITY(1,1) PRIMARY KEY, Kind nvarchar(50) NOT NULL, Grade int NOT NULL, Message nvarchar(max) NULL,
    Memo nvarchar(max) NULL, IP nvarchar(250) NULL, UserName nvarchar(50) NULL, LogTime datetime NOT NULL DEFAULT (getdate()))
GO
-- Position tasks that are due and not yet handed out (RenlaTia.Lib.CopyTask)
CREATE PROCEDURE GetUserTask
AS
SELECT Id, Station, StationText, Name, Description, Cycle, BeginDate, EndDate, OrderId, FinishDate
FROM system_UserTask WHERE FinishDate IS NULL AND BeginDate <= getdate()
GO
INSERT INTO system_UserKind (Code, Name, OrderNo) VALUES ('0001', N'总部', 1)
INSERT INTO system_UserKind (Code, Name, OrderNo) VALUES ('00010001', N'办公室', 1)
INSERT INTO system_UserDetail (UserName, TrueName, Kind, Station, Director, FileSize, MsgAmount) VALUES ('admin', N'管理员', '0001', '0001', 1, 10, 1)
INSERT INTO system_Licenses (ProductCode, ProductName) VALUES ('RenlaTia', 'RenlaTia OA')
INSERT INTO system_Applications (Code, ParentCode, Name, Url, PhoneUrl, Target, IconType, Roles, Args, Number, Enable, Phone) VALUES
    ('SysApplication', NULL, N'系统', NULL, NULL, NULL, NULL, 'System', '~/app/default.aspx', 0, 0, 0),
    ('Oa', NULL, N'办公', NULL, NULL, NULL, 'oa', NULL, NULL, 1, 1, 0),
    ('OaAffair', 'Oa', N'事务', 'OA/Affair/receive.aspx', 'OA/Affair/receive.aspx', 'main', 'affair', NULL, 'OA/Affair/receive.aspx', 2, 1, 1),
    ('OaMail', 'Oa', N'邮件', 'OA/Mail/Receive.aspx', 'OA/Mail/Receive.aspx', 'main', 'mail', NULL, 'OA/Mail/Receive.aspx', 3, 1, 1),
    ('OaMailReceive', 'OaMail', N'收件箱', 'OA/Mail/Receive.aspx', NULL, 'main', 'mail', NULL, '1', 4, 1, 0),
    ('OaReport', 'Oa', N'汇报', 'OA/Report/Receive.aspx', NULL, 'main', 'report', NULL, NULL, 5, 1, 0),
    ('OaNews', 'Oa', N'新闻', 'OA/News/News.aspx', NULL, 'main', 'news', NULL, NULL, 6, 1, 0),
    ('OaLore', 'Oa', N'知识', 'OA/Lore/Lore.aspx', NULL, 'main', 'lore', NULL, NULL, 7, 1, 0),
    ('OaArchive', 'Oa', N'档案', 'OA/Archive/View.aspx', NULL, 'main', 'archive', NULL, NULL, 8, 1, 0),
    ('OaFiles', 'Oa', N'文件柜', 'OA/Files/Files.aspx', NULL, 'main', 'files', NULL, NULL, 9, 1, 0),
    ('Sys', NULL, N'系统管理', NULL, NULL, NULL, 'sys', 'System', NULL, 10, 1, 0),
    ('SysBackup', 'Sys', N'数据备份', 'Sys/Backup.aspx', NULL, 'main', 'backup', 'System', NULL, 11, 1, 0),
    ('SysUpgrade', 'Sys', N'系统升级', 'Sys/Upgrade.aspx', NULL, 'main', 'upgrade', 'System', NULL, 12, 1, 0),
    ('OaAffairPost', 'OaAffair', N'发起事务', 'OA/Affair/Post.aspx', NULL, 'main', 'affair', NULL, NULL, 20, 1, 0),
    ('OaAffairList', 'OaAffair', N'事务列表', 'OA/Affair/List.aspx', NULL, 'main', 'affair', NULL, NULL, 21, 1, 0),
    ('OaAffairWorked', 'OaAffair', N'已办事务', 'OA/Affair/worked.aspx', NULL, 'main', 'affair', NULL, NULL, 22, 1, 0),
    ('OaAffairFind', 'OaAffair', N'事务查询', 'OA/Affair/find.aspx', NULL, 'main', 'affair', NULL, NULL, 23, 1, 0),
    ('OaAffairFlow', 'OaAffair', N'流程节点', 'OA/Affair/Adm/Flow.aspx', NULL, 'main', 'affair', NULL, NULL, 24, 1, 0),
    ('OaAffairKind', 'OaAffair', N'流程管理', 'OA/Affair/Admin/Kind.aspx', NULL, 'main', 'affair', 'OaAdmin,OaAffairAdmin', NULL, 25, 1, 0),
    ('OaMailPost', 'OaMail', N'写邮件', 'OA/Mail/Post.aspx', NULL, 'main', 'mail', NULL, NULL, 26, 1, 0),
    ('OaMailDraft', 'OaMail', N'草稿箱', 'OA/Mail/Draft.aspx', NULL, 'main', 'mail', NULL, NULL, 27, 1, 0),
    ('OaMailSave', 'OaMail', N'归档邮件', 'OA/Mail/Save.aspx', NULL, 'main', 'mail', NULL, NULL, 28, 1, 0),
    ('OaMailSetting', 'OaMail', N'邮件设置', 'OA/Mail/Setting.aspx', NULL, 'main', 'mail', NULL, NULL, 29, 1, 0),
    ('OaMailAdmin', 'OaMail', N'邮件管理', 'OA/Mail/Admin/Admin.aspx', NULL, 'main', 'mail', 'OaAdmin,OaMailAdmin', NULL, 30, 1, 0),
    ('OaMailUsed', 'OaMail', N'邮箱用量', 'OA/Mail/Admin/Used.aspx', NULL, 'main', 'mail', 'OaAdmin,OaMailAdmin', NULL, 31, 1, 0),
    ('OaReportPost', 'OaReport', N'发布汇报', 'OA/Report/Adm/Post.aspx', NULL, 'main', 'report', NULL, NULL, 32, 1, 0),
    ('OaReportList', 'OaReport', N'汇报列表', 'OA/Report/List.aspx', NULL, 'main', 'report', NULL, NULL, 33, 1, 0),
    ('OaReportWorked', 'OaReport', N'已填汇报', 'OA/Report/Worked.aspx', NULL, 'main', 'report', NULL, NULL, 34, 1, 0),
    ('OaReportReport', 'OaReport', N'最新汇报', 'OA/Report/Report.aspx', NULL, 'main', 'report', NULL, NULL, 35, 1, 0),
    ('OaReportKind', 'OaReport', N'汇报模板', 'OA/Report/Admin/Kind.aspx', NULL, 'main', 'report', 'OaAdmin,OaReportAdmin', NULL, 36, 1, 0),
    ('OaLoreKind', 'OaLore', N'知识分类', 'OA/Lore/Adm/Kind.aspx', NULL, 'main', 'lore', NULL, NULL, 37, 1, 0),
    ('OaLoreList', 'OaLore', N'知识发布', 'OA/Lore/Adm/List.aspx', NULL, 'main', 'lore', NULL, NULL, 38, 1, 0),
    ('OaLoreAdmin', 'OaLore', N'知识管理', 'OA/Lore/Admin/Kind.aspx', NULL, 'main', 'lore', 'OaAdmin,OaLoreAdmin', NULL, 39, 1, 0),
    ('OaArchiveTemplate', 'OaArchive', N'档案模板', 'OA/Archive/Template.aspx', NULL, 'main', 'archive', NULL, NULL, 40, 1, 0)
GO
