-- PelviVio 数据库结构（MariaDB，sql_mode=MSSQL，代替 SQL Server）
-- 由 scripts/start.sh 在新建数据库时载入，之后载入 seed.sql

-- T-SQL 的 GETDATE()
CREATE FUNCTION GETDATE() RETURNS DATETIME NOT DETERMINISTIC RETURN NOW();

-- 用户
CREATE TABLE SysUser (
  UserID CHAR(36) NOT NULL PRIMARY KEY,
  Name NVARCHAR(50),
  LoginName NVARCHAR(50),
  Password NVARCHAR(50),
  IsExpire INT NOT NULL DEFAULT 0,
  ExpireDate DATETIME
);

-- 操作日志、错误日志（LogHelper）
CREATE TABLE SysLog (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Title NVARCHAR(100),
  Action NVARCHAR(100),
  Detail TEXT,
  UserID NVARCHAR(50),
  AddTime DATETIME
);

CREATE TABLE SysErrLog (
  ID INT AUTO_INCREMENT PRIMARY KEY,
  Title NVARCHAR(100),
  Detail TEXT,
  Error TEXT,
  AddTime DATETIME
);

-- 富文本（UEditor），SourceID 为所属数据的ID
CREATE TABLE RichText (
  ID CHAR(36) NOT NULL PRIMARY KEY,
  SourceID CHAR(36),
  Contents LONGTEXT,
  AddTime DATETIME,
  DelFlag INT NOT NULL DEFAULT 0,
  KEY (SourceID)
);

-- 静态页面标题、关键字、描述；IsList 为文本 'True'/'False'
CREATE TABLE WebHtmlKey (
  ID CHAR(36) NOT NULL PRIMARY KEY,
  SourceID CHAR(36),
  TableName NVARCHAR(50),
  IsList NVARCHAR(5) NOT NULL DEFAULT 'False',
  HtmlTitle NVARCHAR(100),
  HtmlKey NVARCHAR(100),
  HtmlDesc NVARCHAR(200),
  DelFlag INT NOT NULL DEFAULT 0,
  KEY (SourceID)
);

-- 文件（图片、视频），Flag：1 图片 2 视频 4 视频封面 5 横幅
CREATE TABLE FileList (
  ID CHAR(36) NOT NULL PRIMARY KEY,
  SourceID CHAR(36),
  Flag INT,
  Title NVARCHAR(100),
  FileName NVARCHAR(200),
  ImageUrl NVARCHAR(500),
  DownloadUrl NVARCHAR(500),
  SortNo INT,
  AddUser CHAR(36),
  AddTime DATETIME,
  UpdateUser CHAR(36),
  UpdateTime DATETIME,
  DelFlag INT NOT NULL DEFAULT 0,
  KEY (SourceID)
);

-- 内容表：书籍、活动、总裁风采、总裁寄语、企业简介、新闻、荣誉、发展历程、视频
CREATE TABLE Book (
  ID CHAR(36) NOT NULL PRIMARY KEY, BookName NVARCHAR(100), Summary NVARCHAR(250), Date DATE,
  Price DECIMAL(18,2), SalePrice DECIMAL(18,2), Remark VARCHAR(500),
  SortNo INT, AddUser CHAR(36), AddTime DATETIME, UpdateUser CHAR(36), UpdateTime DATETIME, DelFlag INT NOT NULL DEFAULT 0
);
CREATE TABLE Activity (
  ID CHAR(36) NOT NULL PRIMARY KEY, Title NVARCHAR(100), Summary NVARCHAR(250), Date DATE,
  SortNo INT, AddUser CHAR(36), AddTime DATETIME, UpdateUser CHAR(36), UpdateTime DATETIME, DelFlag INT NOT NULL DEFAULT 0
);
CREATE TABLE CeoFeature (
  ID CHAR(36) NOT NULL PRIMARY KEY, Title NVARCHAR(100), Summary NVARCHAR(250), Date DATE,
  SubTitle NVARCHAR(100), Name NVARCHAR(50), Remark NVARCHAR(250),
  SortNo INT, AddUser CHAR(36), AddTime DATETIME, UpdateUser CHAR(36), UpdateTime DATETIME, DelFlag INT NOT NULL DEFAULT 0
);
CREATE TABLE CeoMessage LIKE Activity;
CREATE TABLE Summary LIKE Activity;
CREATE TABLE Honor LIKE Activity;
CREATE TABLE DevelopHistory LIKE Activity;
CREATE TABLE News (
  ID CHAR(36) NOT NULL PRIMARY KEY, Title NVARCHAR(100), Summary NVARCHAR(250), Author NVARCHAR(50), PublishDate DATE,
  SortNo INT, AddUser CHAR(36), AddTime DATETIME, UpdateUser CHAR(36), UpdateTime DATETIME, DelFlag INT NOT NULL DEFAULT 0
);
CREATE TABLE Video (
  ID CHAR(36) NOT NULL PRIMARY KEY, Title NVARCHAR(100), Summary NVARCHAR(250),
  SortNo INT, AddUser CHAR(36), AddTime DATETIME, UpdateUser CHAR(36), UpdateTime DATETIME, DelFlag INT NOT NULL DEFAULT 0
);

DELIMITER //

-- 保存富文本：pID 为空时按 SourceID 查找，仍无则新建；返回富文本ID
CREATE PROCEDURE sp_SaveRichText(IN pSourceID CHAR(36), IN pContents LONGTEXT, INOUT pID CHAR(36))
BEGIN
  IF pID IS NULL OR pID = '' THEN
    SET pID = (SELECT ID FROM RichText WHERE SourceID = pSourceID AND DelFlag = 0 LIMIT 1);
  END IF;
  IF pID IS NOT NULL AND EXISTS (SELECT 1 FROM RichText WHERE ID = pID) THEN
    UPDATE RichText SET Contents = pContents, DelFlag = 0 WHERE ID = pID;
  ELSE
    SET pID = UPPER(UUID());
    INSERT INTO RichText(ID, SourceID, Contents, AddTime, DelFlag) VALUES (pID, pSourceID, pContents, NOW(), 0);
  END IF;
END //

-- 保存静态页面关键字
CREATE PROCEDURE sp_SaveHtmlKey(IN pSourceID CHAR(36), IN pTableName NVARCHAR(50),
  IN pHtmlTitle NVARCHAR(100), IN pHtmlKey NVARCHAR(100), IN pHtmlDesc NVARCHAR(200))
BEGIN
  IF EXISTS (SELECT 1 FROM WebHtmlKey WHERE SourceID = pSourceID) THEN
    UPDATE WebHtmlKey SET TableName = pTableName, HtmlTitle = pHtmlTitle, HtmlKey = pHtmlKey, HtmlDesc = pHtmlDesc, DelFlag = 0
    WHERE SourceID = pSourceID;
  ELSE
    INSERT INTO WebHtmlKey(ID, SourceID, TableName, IsList, HtmlTitle, HtmlKey, HtmlDesc, DelFlag)
    VALUES (UPPER(UUID()), pSourceID, pTableName, 'False', pHtmlTitle, pHtmlKey, pHtmlDesc, 0);
  END IF;
END //

-- 以 pFileList 替换文件：JSON数组，每项 [文件类型, 文件标题, 文件名, 微服务文件名, 文件下载地址]
CREATE PROCEDURE sp_SaveFileList(IN pSourceID CHAR(36), IN pUserID CHAR(36), IN pFileList NVARCHAR(4000))
BEGIN
  DELETE FROM FileList WHERE SourceID = pSourceID;
  IF IFNULL(pFileList, '') <> '' THEN
    INSERT INTO FileList(ID, SourceID, Flag, Title, FileName, ImageUrl, DownloadUrl, SortNo, AddUser, AddTime, DelFlag)
    SELECT UPPER(UUID()), pSourceID, f.Flag, f.Title, f.FileName, f.ImageUrl, f.DownloadUrl, f.SortNo, pUserID, NOW(), 0
    FROM JSON_TABLE(pFileList, '$[*]' COLUMNS (SortNo FOR ORDINALITY, Flag INT PATH '$[0]', Title NVARCHAR(100) PATH '$[1]',
      FileName NVARCHAR(200) PATH '$[2]', ImageUrl NVARCHAR(500) PATH '$[3]', DownloadUrl NVARCHAR(500) PATH '$[4]')) f;
  END IF;
END //

-- 数据排序：与指定方向上相邻的一行交换排序号
CREATE PROCEDURE sp_BannerOrder(IN tablename NVARCHAR(50), IN colname NVARCHAR(50), IN keyid NVARCHAR(50),
  IN keyidvalue NVARCHAR(50), IN `order` NVARCHAR(20), IN orderDirection NVARCHAR(20), IN `where` NVARCHAR(2000))
BEGIN
  SET @nid = NULL, @nval = NULL;
  SET @sql = CONCAT('SELECT ', keyid, ', ', colname, ' INTO @nid, @nval FROM ', tablename,
    ' WHERE (', IF(IFNULL(`where`, '') = '', '1=1', `where`), ') AND ', colname, IF(orderDirection = 'desc', ' < ', ' > '), QUOTE(`order`),
    ' ORDER BY ', colname, IF(orderDirection = 'desc', ' DESC', ' ASC'), ' LIMIT 1');
  PREPARE st FROM @sql; EXECUTE st; DEALLOCATE PREPARE st;
  IF @nid IS NOT NULL THEN
    SET @sql = CONCAT('UPDATE ', tablename, ' SET ', colname, ' = ', QUOTE(`order`), ' WHERE ', keyid, ' = ', QUOTE(@nid));
    PREPARE st FROM @sql; EXECUTE st; DEALLOCATE PREPARE st;
    SET @sql = CONCAT('UPDATE ', tablename, ' SET ', colname, ' = ', QUOTE(@nval), ' WHERE ', keyid, ' = ', QUOTE(keyidvalue));
    PREPARE st FROM @sql; EXECUTE st; DEALLOCATE PREPARE st;
  END IF;
END //
-- 编辑：ID 为空GUID时新增，否则修改；富文本、静态页面关键字、文件由三个公用过程保存；成功时 ReturnValue = '1'

-- 编辑总裁书籍
CREATE PROCEDURE sp_EditBook(
  IN ID CHAR(36), IN BookName NVARCHAR(100), IN Summary NVARCHAR(250), IN Date DATE,
  IN Price DECIMAL(18,2), IN SalePrice DECIMAL(18,2), IN UserID CHAR(36), IN Contents LONGTEXT,
  IN Remark VARCHAR(500), IN HtmlTitle NVARCHAR(100), IN HtmlKey NVARCHAR(100),
  IN HtmlDesc NVARCHAR(200), IN FileList NVARCHAR(2000), OUT ReturnValue NVARCHAR(500))
BEGIN
  DECLARE rid CHAR(36);
  DECLARE sn INT;
  IF ID = '00000000-0000-0000-0000-000000000000' THEN
    SET ID = UPPER(UUID());
    SET sn = (SELECT IFNULL(MAX(t.SortNo), 0) + 1 FROM Book t);
    INSERT INTO Book(ID, BookName, Summary, Date, Price, SalePrice, Remark, SortNo, AddUser, AddTime, DelFlag)
    VALUES (ID, BookName, Summary, Date, Price, SalePrice, Remark, sn, UserID, NOW(), 0);
  ELSE
    UPDATE Book t SET t.BookName = BookName, t.Summary = Summary, t.Date = Date, t.Price = Price, t.SalePrice = SalePrice, t.Remark = Remark, t.UpdateUser = UserID, t.UpdateTime = NOW()
    WHERE t.ID = ID;
  END IF;
  CALL sp_SaveRichText(ID, Contents, rid);
  CALL sp_SaveHtmlKey(ID, 'Book', HtmlTitle, HtmlKey, HtmlDesc);
  CALL sp_SaveFileList(ID, UserID, FileList);
  SET ReturnValue = '1';
END //

-- 编辑活动
CREATE PROCEDURE sp_EditActivity(
  IN ID CHAR(36), IN Title NVARCHAR(100), IN Summary NVARCHAR(250), IN Date DATE, IN UserID CHAR(36),
  IN Contents LONGTEXT, IN HtmlTitle NVARCHAR(100), IN HtmlKey NVARCHAR(100), IN HtmlDesc NVARCHAR(200),
  IN FileList NVARCHAR(2000), OUT ReturnValue NVARCHAR(500))
BEGIN
  DECLARE rid CHAR(36);
  DECLARE sn INT;
  IF ID = '00000000-0000-0000-0000-000000000000' THEN
    SET ID = UPPER(UUID());
    SET sn = (SELECT IFNULL(MAX(t.SortNo), 0) + 1 FROM Activity t);
    INSERT INTO Activity(ID, Title, Summary, Date, SortNo, AddUser, AddTime, DelFlag)
    VALUES (ID, Title, Summary, Date, sn, UserID, NOW(), 0);
  ELSE
    UPDATE Activity t SET t.Title = Title, t.Summary = Summary, t.Date = Date, t.UpdateUser = UserID, t.UpdateTime = NOW()
    WHERE t.ID = ID;
  END IF;
  CALL sp_SaveRichText(ID, Contents, rid);
  CALL sp_SaveHtmlKey(ID, 'Activity', HtmlTitle, HtmlKey, HtmlDesc);
  CALL sp_SaveFileList(ID, UserID, FileList);
  SET ReturnValue = '1';
END //

-- 编辑企业简介
CREATE PROCEDURE sp_EditSummary(
  IN ID CHAR(36), IN Title NVARCHAR(100), IN Summary NVARCHAR(250), IN Date DATE, IN UserID CHAR(36),
  IN Contents LONGTEXT, IN HtmlTitle NVARCHAR(100), IN HtmlKey NVARCHAR(100), IN HtmlDesc NVARCHAR(200),
  IN FileList NVARCHAR(2000), OUT ReturnValue NVARCHAR(500))
BEGIN
  DECLARE rid CHAR(36);
  DECLARE sn INT;
  IF ID = '00000000-0000-0000-0000-000000000000' THEN
    SET ID = UPPER(UUID());
    SET sn = (SELECT IFNULL(MAX(t.SortNo), 0) + 1 FROM Summary t);
    INSERT INTO Summary(ID, Title, Summary, Date, SortNo, AddUser, AddTime, DelFlag)
    VALUES (ID, Title, Summary, Date, sn, UserID, NOW(), 0);
  ELSE
    UPDATE Summary t SET t.Title = Title, t.Summary = Summary, t.Date = Date, t.UpdateUser = UserID, t.UpdateTime = NOW()
    WHERE t.ID = ID;
  END IF;
  CALL sp_SaveRichText(ID, Contents, rid);
  CALL sp_SaveHtmlKey(ID, 'Summary', HtmlTitle, HtmlKey, HtmlDesc);
  CALL sp_SaveFileList(ID, UserID, FileList);
  SET ReturnValue = '1';
END //

-- 编辑企业荣誉
CREATE PROCEDURE sp_EditHonor(
  IN ID CHAR(36), IN Title NVARCHAR(100), IN Summary NVARCHAR(250), IN Date DATE, IN UserID CHAR(36),
  IN Contents LONGTEXT, IN HtmlTitle NVARCHAR(100), IN HtmlKey NVARCHAR(100), IN HtmlDesc NVARCHAR(200),
  IN FileList NVARCHAR(2000), OUT ReturnValue NVARCHAR(500))
BEGIN
  DECLARE rid CHAR(36);
  DECLARE sn INT;
  IF ID = '00000000-0000-0000-0000-000000000000' THEN
    SET ID = UPPER(UUID());
    SET sn = (SELECT IFNULL(MAX(t.SortNo), 0) + 1 FROM Honor t);
    INSERT INTO Honor(ID, Title, Summary, Date, SortNo, AddUser, AddTime, DelFlag)
    VALUES (ID, Title, Summary, Date, sn, UserID, NOW(), 0);
  ELSE
    UPDATE Honor t SET t.Title = Title, t.Summary = Summary, t.Date = Date, t.UpdateUser = UserID, t.UpdateTime = NOW()
    WHERE t.ID = ID;
  END IF;
  CALL sp_SaveRichText(ID, Contents, rid);
  CALL sp_SaveHtmlKey(ID, 'Honor', HtmlTitle, HtmlKey, HtmlDesc);
  CALL sp_SaveFileList(ID, UserID, FileList);
  SET ReturnValue = '1';
END //

-- 编辑总裁寄语
CREATE PROCEDURE sp_EditCeoMessage(
  IN ID CHAR(36), IN Title NVARCHAR(100), IN Summary NVARCHAR(250), IN Date DATE, IN UserID CHAR(36),
  IN Contents LONGTEXT, IN HtmlTitle NVARCHAR(100), IN HtmlKey NVARCHAR(100), IN HtmlDesc NVARCHAR(200),
  IN FileList NVARCHAR(2000), OUT ReturnValue NVARCHAR(500))
BEGIN
  DECLARE rid CHAR(36);
  DECLARE sn INT;
  IF ID = '00000000-0000-0000-0000-000000000000' THEN
    SET ID = UPPER(UUID());
    SET sn = (SELECT IFNULL(MAX(t.SortNo), 0) + 1 FROM CeoMessage t);
    INSERT INTO CeoMessage(ID, Title, Summary, Date, SortNo, AddUser, AddTime, DelFlag)
    VALUES (ID, Title, Summary, Date, sn, UserID, NOW(), 0);
  ELSE
    UPDATE CeoMessage t SET t.Title = Title, t.Summary = Summary, t.Date = Date, t.UpdateUser = UserID, t.UpdateTime = NOW()
    WHERE t.ID = ID;
  END IF;
  CALL sp_SaveRichText(ID, Contents, rid);
  CALL sp_SaveHtmlKey(ID, 'CeoMessage', HtmlTitle, HtmlKey, HtmlDesc);
  CALL sp_SaveFileList(ID, UserID, FileList);
  SET ReturnValue = '1';
END //

-- 编辑发展历程
CREATE PROCEDURE sp_EditDevelopHistory(
  IN ID CHAR(36), IN Title NVARCHAR(100), IN Summary NVARCHAR(250), IN Date DATE, IN UserID CHAR(36),
  IN Contents LONGTEXT, IN HtmlTitle NVARCHAR(100), IN HtmlKey NVARCHAR(100), IN HtmlDesc NVARCHAR(200),
  IN FileList NVARCHAR(2000), OUT ReturnValue NVARCHAR(500))
BEGIN
  DECLARE rid CHAR(36);
  DECLARE sn INT;
  IF ID = '00000000-0000-0000-0000-000000000000' THEN
    SET ID = UPPER(UUID());
    SET sn = (SELECT IFNULL(MAX(t.SortNo), 0) + 1 FROM DevelopHistory t);
    INSERT INTO DevelopHistory(ID, Title, Summary, Date, SortNo, AddUser, AddTime, DelFlag)
    VALUES (ID, Title, Summary, Date, sn, UserID, NOW(), 0);
  ELSE
    UPDATE DevelopHistory t SET t.Title = Title, t.Summary = Summary, t.Date = Date, t.UpdateUser = UserID, t.UpdateTime = NOW()
    WHERE t.ID = ID;
  END IF;
  CALL sp_SaveRichText(ID, Contents, rid);
  CALL sp_SaveHtmlKey(ID, 'DevelopHistory', HtmlTitle, HtmlKey, HtmlDesc);
  CALL sp_SaveFileList(ID, UserID, FileList);
  SET ReturnValue = '1';
END //

-- 编辑总裁风采
CREATE PROCEDURE sp_EditCeoFeature(
  IN ID CHAR(36), IN Title NVARCHAR(100), IN Summary NVARCHAR(250), IN Date DATE, IN UserID CHAR(36),
  IN Contents LONGTEXT, IN SubTitle NVARCHAR(100), IN Name NVARCHAR(50), IN Remark NVARCHAR(250),
  IN HtmlTitle NVARCHAR(100), IN HtmlKey NVARCHAR(100), IN HtmlDesc NVARCHAR(200),
  IN FileList NVARCHAR(2000), OUT ReturnValue NVARCHAR(500))
BEGIN
  DECLARE rid CHAR(36);
  DECLARE sn INT;
  IF ID = '00000000-0000-0000-0000-000000000000' THEN
    SET ID = UPPER(UUID());
    SET sn = (SELECT IFNULL(MAX(t.SortNo), 0) + 1 FROM CeoFeature t);
    INSERT INTO CeoFeature(ID, Title, Summary, Date, SubTitle, Name, Remark, SortNo, AddUser, AddTime, DelFlag)
    VALUES (ID, Title, Summary, Date, SubTitle, Name, Remark, sn, UserID, NOW(), 0);
  ELSE
    UPDATE CeoFeature t SET t.Title = Title, t.Summary = Summary, t.Date = Date, t.SubTitle = SubTitle, t.Name = Name, t.Remark = Remark, t.UpdateUser = UserID, t.UpdateTime = NOW()
    WHERE t.ID = ID;
  END IF;
  CALL sp_SaveRichText(ID, Contents, rid);
  CALL sp_SaveHtmlKey(ID, 'CeoFeature', HtmlTitle, HtmlKey, HtmlDesc);
  CALL sp_SaveFileList(ID, UserID, FileList);
  SET ReturnValue = '1';
END //

-- 编辑新闻
CREATE PROCEDURE sp_EditNews(
  IN ID CHAR(36), IN Title NVARCHAR(100), IN Summary NVARCHAR(250), IN Author NVARCHAR(50),
  IN PublishDate DATE, IN UserID CHAR(36), IN Contents LONGTEXT, IN HtmlTitle NVARCHAR(100),
  IN HtmlKey NVARCHAR(100), IN HtmlDesc NVARCHAR(200), IN FileList NVARCHAR(2000),
  OUT ReturnValue NVARCHAR(500))
BEGIN
  DECLARE rid CHAR(36);
  DECLARE sn INT;
  IF ID = '00000000-0000-0000-0000-000000000000' THEN
    SET ID = UPPER(UUID());
    SET sn = (SELECT IFNULL(MAX(t.SortNo), 0) + 1 FROM News t);
    INSERT INTO News(ID, Title, Summary, Author, PublishDate, SortNo, AddUser, AddTime, DelFlag)
    VALUES (ID, Title, Summary, Author, PublishDate, sn, UserID, NOW(), 0);
  ELSE
    UPDATE News t SET t.Title = Title, t.Summary = Summary, t.Author = Author, t.PublishDate = PublishDate, t.UpdateUser = UserID, t.UpdateTime = NOW()
    WHERE t.ID = ID;
  END IF;
  CALL sp_SaveRichText(ID, Contents, rid);
  CALL sp_SaveHtmlKey(ID, 'News', HtmlTitle, HtmlKey, HtmlDesc);
  CALL sp_SaveFileList(ID, UserID, FileList);
  SET ReturnValue = '1';
END //

-- 编辑视频
CREATE PROCEDURE sp_EditVideo(
  IN ID CHAR(36), IN Title NVARCHAR(100), IN Summary NVARCHAR(250), IN Contents LONGTEXT,
  IN UserID CHAR(36), IN HtmlTitle NVARCHAR(100), IN HtmlKey NVARCHAR(100), IN HtmlDesc NVARCHAR(200),
  IN FileList NVARCHAR(2000), OUT ReturnValue NVARCHAR(500))
BEGIN
  DECLARE rid CHAR(36);
  DECLARE sn INT;
  IF ID = '00000000-0000-0000-0000-000000000000' THEN
    SET ID = UPPER(UUID());
    SET sn = (SELECT IFNULL(MAX(t.SortNo), 0) + 1 FROM Video t);
    INSERT INTO Video(ID, Title, Summary, SortNo, AddUser, AddTime, DelFlag)
    VALUES (ID, Title, Summary, sn, UserID, NOW(), 0);
  ELSE
    UPDATE Video t SET t.Title = Title, t.Summary = Summary, t.UpdateUser = UserID, t.UpdateTime = NOW()
    WHERE t.ID = ID;
  END IF;
  CALL sp_SaveRichText(ID, Contents, rid);
  CALL sp_SaveHtmlKey(ID, 'Video', HtmlTitle, HtmlKey, HtmlDesc);
  CALL sp_SaveFileList(ID, UserID, FileList);
  SET ReturnValue = '1';
END //

DELIMITER ;
