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
    ('OaAffair', 'Oa', N'事务', 'OA/Affair/receive.aspx', 'OA/Affair/receive.aspx', 'main', 'affair', NULL, NULL, 2, 1, 1),
    ('OaMail', 'Oa', N'邮件', 'OA/Mail/Receive.aspx', 'OA/Mail/Receive.aspx', 'main', 'mail', NULL, NULL, 3, 1, 1),
    ('OaMailReceive', 'OaMail', N'收件箱', 'OA/Mail/Receive.aspx', NULL, 'main', 'mail', NULL, '1', 4, 1, 0),
    ('OaReport', 'Oa', N'汇报', 'OA/Report/Receive.aspx', NULL, 'main', 'report', NULL, NULL, 5, 1, 0),
    ('OaNews', 'Oa', N'新闻', 'OA/News/News.aspx', NULL, 'main', 'news', NULL, NULL, 6, 1, 0),
    ('OaLore', 'Oa', N'知识', 'OA/Lore/Lore.aspx', NULL, 'main', 'lore', NULL, NULL, 7, 1, 0),
    ('OaArchive', 'Oa', N'档案', 'OA/Archive/View.aspx', NULL, 'main', 'archive', NULL, NULL, 8, 1, 0),
    ('OaFiles', 'Oa', N'文件柜', 'OA/Files/Files.aspx', NULL, 'main', 'files', NULL, NULL, 9, 1, 0),
    ('Sys', NULL, N'系统管理', NULL, NULL, NULL, 'sys', 'System', NULL, 10, 1, 0),
    ('SysBackup', 'Sys', N'数据备份', 'Sys/Backup.aspx', NULL, 'main', 'backup', 'System', NULL, 11, 1, 0),
    ('SysUpgrade', 'Sys', N'系统升级', 'Sys/Upgrade.aspx', NULL, 'main', 'upgrade', 'System', NULL, 12, 1, 0)
GO
