-- Project reports: report kinds (templates) and the reports posted, filled in and read.
CREATE TABLE RenlaTia_ReportKind (
    Id int IDENTITY(1,1) PRIMARY KEY, ParentId int NOT NULL DEFAULT 0, Code nvarchar(50) NOT NULL, Name nvarchar(50) NOT NULL,
    Comment nvarchar(max) NULL)
GO
CREATE TABLE RenlaTia_Report (
    Id int IDENTITY(1,1) PRIMARY KEY, Kind nvarchar(50) NULL, Team nvarchar(50) NULL, Subject nvarchar(250) NOT NULL,
    Body nvarchar(max) NULL, Comment nvarchar(max) NULL, Memo nvarchar(max) NULL, Recipients nvarchar(max) NULL,
    RecipientsText nvarchar(max) NULL, Addresser nvarchar(50) NULL, AddresserText nvarchar(50) NULL, SendTime datetime NULL,
    RevertTime datetime NULL, RevertAmount int NOT NULL DEFAULT 0, ViewAmount int NOT NULL DEFAULT 0, ViewTime datetime NULL,
    RuleRead nvarchar(max) NULL, RuleReadText nvarchar(max) NULL, RuleWrite nvarchar(max) NULL, RuleWriteText nvarchar(max) NULL,
    Censor bit NOT NULL DEFAULT 1,
    File0 image NULL, File0Name nvarchar(250) NULL, File0Type nvarchar(100) NULL,
    File1 image NULL, File1Name nvarchar(250) NULL, File1Type nvarchar(100) NULL,
    File2 image NULL, File2Name nvarchar(250) NULL, File2Type nvarchar(100) NULL,
    File3 image NULL, File3Name nvarchar(250) NULL, File3Type nvarchar(100) NULL,
    File4 image NULL, File4Name nvarchar(250) NULL, File4Type nvarchar(100) NULL,
    File5 image NULL, File5Name nvarchar(250) NULL, File5Type nvarchar(100) NULL,
    File6 image NULL, File6Name nvarchar(250) NULL, File6Type nvarchar(100) NULL,
    File7 image NULL, File7Name nvarchar(250) NULL, File7Type nvarchar(100) NULL,
    File8 image NULL, File8Name nvarchar(250) NULL, File8Type nvarchar(100) NULL,
    File9 image NULL, File9Name nvarchar(250) NULL, File9Type nvarchar(100) NULL)
GO
