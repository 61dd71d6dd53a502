-- Pickers (~/App/com/): dbo.GetSpell gives the pinyin initials of a name, for SelectUser.search.
-- A Han character takes the letter of the last boundary character at or below it in Chinese (pinyin) order.
CREATE FUNCTION dbo.GetSpell (@Str nvarchar(4000))
RETURNS nvarchar(4000)
AS
BEGIN
    DECLARE @Word nvarchar(1), @Spell nvarchar(4000), @i int
    SET @Spell = ''
    SET @i = 1
    WHILE @i <= LEN(@Str)
    BEGIN
        SET @Word = SUBSTRING(@Str, @i, 1)
        IF UNICODE(@Word) BETWEEN 19968 AND 40869
            SET @Word = (SELECT TOP 1 Py FROM (
                SELECT 'A' AS Py, N'阿' AS Word UNION ALL SELECT 'B', N'八' UNION ALL SELECT 'C', N'擦' UNION ALL SELECT 'D', N'搭'
                UNION ALL SELECT 'E', N'讹' UNION ALL SELECT 'F', N'发' UNION ALL SELECT 'G', N'嘎' UNION ALL SELECT 'H', N'哈'
                UNION ALL SELECT 'J', N'讥' UNION ALL SELECT 'K', N'咖' UNION ALL SELECT 'L', N'垃' UNION ALL SELECT 'M', N'妈'
                UNION ALL SELECT 'N', N'拿' UNION ALL SELECT 'O', N'哦' UNION ALL SELECT 'P', N'趴' UNION ALL SELECT 'Q', N'七'
                UNION ALL SELECT 'R', N'然' UNION ALL SELECT 'S', N'撒' UNION ALL SELECT 'T', N'他' UNION ALL SELECT 'W', N'挖'
                UNION ALL SELECT 'X', N'夕' UNION ALL SELECT 'Y', N'丫' UNION ALL SELECT 'Z', N'匝') t
                WHERE Word <= @Word COLLATE Chinese_PRC_CS_AS ORDER BY Py DESC)
        SET @Spell = @Spell + @Word
        SET @i = @i + 1
    END
    RETURN @Spell
END
GO
