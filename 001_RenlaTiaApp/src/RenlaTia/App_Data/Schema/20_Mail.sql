-- Internal mail: mails (drafts have Censor = 0), filed mails (copies kept by RuleManage) and each user's mail account.
CREATE TABLE RenlaTia_Mail (
    Id int IDENTITY(1,1) PRIMARY KEY, Censor bit NOT NULL DEFAULT 0,
    Kind nvarchar(50) NULL, OrderNo int NULL, Priority int NULL, Subject nvarchar(250) NULL, Body nvarchar(max) NULL, BodySize int NULL,
    Comment nvarchar(max) NULL, Memo nvarchar(max) NULL, Url nvarchar(250) NULL, Recipients nvarchar(max) NULL, RecipientsText nvarchar(max) NULL,
    Addresser nvarchar(50) NULL, AddresserText nvarchar(50) NULL, SendTime datetime NULL DEFAULT (getdate()), ViewTime datetime NULL,
    ViewAmount int NOT NULL DEFAULT 0, RevertAmount int NOT NULL DEFAULT 0, RevertTime datetime NULL,
    RuleList nvarchar(max) NULL, RuleRead nvarchar(max) NULL, RuleReadText nvarchar(max) NULL, RuleWrite nvarchar(max) NULL, RuleWriteText nvarchar(max) NULL,
    RuleModify nvarchar(max) NULL, RuleManage nvarchar(max) NULL,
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
CREATE TABLE RenlaTia_MailSave (
    Id int NOT NULL, Censor bit NOT NULL DEFAULT 1,
    Kind nvarchar(50) NULL, OrderNo int NULL, Priority int NULL, Subject nvarchar(250) NULL, Body nvarchar(max) NULL, BodySize int NULL,
    Comment nvarchar(max) NULL, Memo nvarchar(max) NULL, Url nvarchar(250) NULL, Recipients nvarchar(max) NULL, RecipientsText nvarchar(max) NULL,
    Addresser nvarchar(50) NULL, AddresserText nvarchar(50) NULL, SendTime datetime NULL DEFAULT (getdate()), ViewTime datetime NULL,
    ViewAmount int NOT NULL DEFAULT 0, RevertAmount int NOT NULL DEFAULT 0,
    RuleList nvarchar(max) NULL, RuleRead nvarchar(max) NULL, RuleReadText nvarchar(max) NULL, RuleWrite nvarchar(max) NULL,
    RuleModify nvarchar(max) NULL, RuleManage nvarchar(max) NULL,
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
CREATE TABLE RenlaTia_MailSetting (
    Id int IDENTITY(1,1) PRIMARY KEY, Owner nvarchar(50) NOT NULL, Email nvarchar(250) NULL,
    POP3_Server nvarchar(250) NULL, POP3_Port int NULL, POP3_UserName nvarchar(250) NULL, POP3_Password nvarchar(250) NULL,
    SMTP_Server nvarchar(250) NULL, SMTP_Port int NULL, SMTP_Login bit NOT NULL DEFAULT 0, SMTP_UserName nvarchar(250) NULL,
    SMTP_Password nvarchar(250) NULL, SMTP_SavePass bit NOT NULL DEFAULT 0, SMTP_SPA bit NOT NULL DEFAULT 0, Timeout int NULL)
GO
