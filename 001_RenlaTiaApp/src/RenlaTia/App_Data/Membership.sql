-- Tables of Mono's SqliteMembershipProvider and SqliteRoleProvider, and the administrator's account.
CREATE TABLE Users (
    pId CHAR(36) NOT NULL PRIMARY KEY, Username VARCHAR(255) NOT NULL, ApplicationName VARCHAR(255) NOT NULL,
    Email VARCHAR(128), Comment VARCHAR(128), Password VARCHAR(255) NOT NULL, PasswordQuestion VARCHAR(255),
    PasswordAnswer VARCHAR(255), IsApproved BOOL, LastActivityDate DATETIME, LastLoginDate DATETIME,
    LastPasswordChangedDate DATETIME, CreationDate DATETIME, IsOnLine BOOL, IsLockedOut BOOL,
    LastLockedOutDate DATETIME, FailedPasswordAttemptCount INTEGER, FailedPasswordAttemptWindowStart DATETIME,
    FailedPasswordAnswerAttemptCount INTEGER, FailedPasswordAnswerAttemptWindowStart DATETIME);
CREATE TABLE Roles (Rolename VARCHAR(255) NOT NULL, ApplicationName VARCHAR(255) NOT NULL, PRIMARY KEY (Rolename, ApplicationName));
CREATE TABLE UsersInRoles (Username VARCHAR(255) NOT NULL, Rolename VARCHAR(255) NOT NULL, ApplicationName VARCHAR(255) NOT NULL, PRIMARY KEY (Username, Rolename, ApplicationName));
INSERT INTO Users VALUES ('00000000-0000-0000-0000-000000000001', 'admin', 'RenlaTia', 'admin@localhost', '', 'admin123', '', '', 1,
    '2026-01-01 00:00:00', '2026-01-01 00:00:00', '2026-01-01 00:00:00', '2026-01-01 00:00:00', 0, 0, '2026-01-01 00:00:00', 0, '2026-01-01 00:00:00', 0, '2026-01-01 00:00:00');
INSERT INTO Roles SELECT column1, 'RenlaTia' FROM (VALUES ('System'), ('Oa'), ('OaAdm'), ('OaAdmin'), ('OaAffair'), ('OaAffairAdm'), ('OaAffairAdmin'),
    ('OaMail'), ('OaMailAdm'), ('OaMailAdmin'), ('OaNews'), ('OaNewsAdm'), ('OaNewsAdmin'), ('OaReport'), ('OaReportAdm'), ('OaReportAdmin'), ('OaLoreAdmin'));
INSERT INTO UsersInRoles SELECT 'admin', Rolename, ApplicationName FROM Roles;
