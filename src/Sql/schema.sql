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

-- 产品（课程）、产品类别、讲师、分公司、字典、首页、客户见证；AutoNum 用于静态页面文件名与排序
CREATE TABLE Product (
  ProductID CHAR(36) NOT NULL PRIMARY KEY, ProductName NVARCHAR(200), SubName NVARCHAR(100), ProductType NVARCHAR(50),
  LectorID NVARCHAR(50), ProductStatus NVARCHAR(10), IsHomeShow NVARCHAR(10), MediaTitle NVARCHAR(100), SubTypeID CHAR(36),
  CoreContentID CHAR(36), ValuePointID CHAR(36), AutoNum INT NOT NULL AUTO_INCREMENT UNIQUE,
  SortNo INT, AddUser CHAR(36), AddTime DATETIME, UpdateUser CHAR(36), UpdateTime DATETIME, DelFlag INT NOT NULL DEFAULT 0
);
CREATE TABLE ProductType (
  ID CHAR(36) NOT NULL PRIMARY KEY, ParentID CHAR(36), TypeName NVARCHAR(50), AutoNum INT NOT NULL AUTO_INCREMENT UNIQUE
);
CREATE TABLE Lector (
  LectorID CHAR(36) NOT NULL PRIMARY KEY, LectorName NVARCHAR(20), LectorPosition NVARCHAR(50), LectorType CHAR(36),
  Overview NVARCHAR(2000), LectorCourse NVARCHAR(200), ServiceFirm NVARCHAR(2000), Houor NVARCHAR(500),
  Professback NVARCHAR(1000), Expansion NVARCHAR(2000), ContentID CHAR(36),
  SortNo INT, AddUser CHAR(36), AddTime DATETIME, UpdateUser CHAR(36), UpdateTime DATETIME, DelFlag INT NOT NULL DEFAULT 0
);
-- 未删除的讲师，照片为 FileList Flag=1 的 ImageUrl
CREATE VIEW V_Lector AS
  SELECT lt.*, fl.ImageUrl FROM Lector lt LEFT JOIN FileList fl ON lt.LectorID = fl.SourceID AND fl.Flag = 1 WHERE lt.DelFlag = 0;
CREATE TABLE Department (
  DeptID CHAR(36) NOT NULL PRIMARY KEY, DeptName NVARCHAR(50), LeaderName NVARCHAR(50), DeptTel NVARCHAR(50), DeptFax NVARCHAR(50),
  Address NVARCHAR(100), Signatrue NVARCHAR(50), Exp1 NVARCHAR(50), Exp2 NVARCHAR(50), ContentID CHAR(36),
  SortNo INT, AddUser CHAR(36), AddTime DATETIME, UpdateUser CHAR(36), UpdateTime DATETIME, DelFlag INT NOT NULL DEFAULT 0
);
CREATE TABLE DictType (
  TypeID CHAR(36) NOT NULL PRIMARY KEY, TypeName NVARCHAR(50), DelFlag INT NOT NULL DEFAULT 0
);
-- IsExpire：1 为有效
CREATE TABLE Dict (
  DictID CHAR(36) NOT NULL PRIMARY KEY, DictName NVARCHAR(50), DictTypeID CHAR(36), DictDesc NVARCHAR(250),
  IsExpire INT NOT NULL DEFAULT 1, AutoNum INT NOT NULL AUTO_INCREMENT UNIQUE,
  SortNo INT, AddUser CHAR(36), AddTime DATETIME, UpdateUser CHAR(36), UpdateTime DATETIME, DelFlag INT NOT NULL DEFAULT 0
);
CREATE TABLE Home (
  ID CHAR(36) NOT NULL PRIMARY KEY, ProductID CHAR(36), DescID CHAR(36), BgColor NVARCHAR(50), FontColor NVARCHAR(50),
  MoreColor NVARCHAR(50), Exp1 NVARCHAR(50), Exp2 NVARCHAR(50), Exp3 NVARCHAR(50),
  SortNo INT, AddUser CHAR(36), AddTime DATETIME, UpdateUser CHAR(36), UpdateTime DATETIME, DelFlag INT NOT NULL DEFAULT 0
);
CREATE TABLE Witness (
  ID CHAR(36) NOT NULL PRIMARY KEY, CustomerName NVARCHAR(100), Name NVARCHAR(100), Title NVARCHAR(100), Summary NVARCHAR(250),
  Area NVARCHAR(250), Trade NVARCHAR(250), Cource NVARCHAR(250), Remark NVARCHAR(250), TypeID CHAR(36), ProductID CHAR(36),
  SortNo INT, AddUser CHAR(36), AddTime DATETIME, UpdateUser CHAR(36), UpdateTime DATETIME, DelFlag INT NOT NULL DEFAULT 0
);

DELIMITER //

-- 分页查询：IsReCount=1 时第一个结果集为 Total（符合 StrWhere 的行数）；随后为第 PageIndex 页（从1起，0 同 1）
CREATE PROCEDURE UP_QuickSearch(IN TblName VARCHAR(255), IN PrimaryKey VARCHAR(20), IN OrderBy VARCHAR(200),
  IN FldNames VARCHAR(1000), IN PageSize INT, IN PageIndex INT, IN IsReCount INT, IN StrWhere VARCHAR(5000))
BEGIN
  DECLARE w VARCHAR(5000) DEFAULT IF(IFNULL(StrWhere, '') = '', '1=1', StrWhere);
  IF IsReCount = 1 THEN
    SET @sql = CONCAT('SELECT COUNT(*) AS Total FROM ', TblName, ' WHERE ', w);
    PREPARE st FROM @sql; EXECUTE st; DEALLOCATE PREPARE st;
  END IF;
  SET @sql = CONCAT('SELECT ', FldNames, ' FROM ', TblName, ' WHERE ', w, ' ORDER BY ', OrderBy, ', ', PrimaryKey,
    ' LIMIT ', PageSize, ' OFFSET ', GREATEST(PageIndex - 1, 0) * PageSize);
  PREPARE st FROM @sql; EXECUTE st; DEALLOCATE PREPARE st;
END //

-- 编辑产品：核心内容、价值点各存一条富文本，ID记入 CoreContentID、ValuePointID
CREATE PROCEDURE sp_EditProduct(
  IN ProductID CHAR(36), IN ProductName NVARCHAR(200), IN ProductType NVARCHAR(50),
  IN LectorID NVARCHAR(50), IN CoreContent LONGTEXT, IN ValuePoint LONGTEXT,
  IN ProductStatus NVARCHAR(10), IN UserID CHAR(36), IN Contents LONGTEXT, IN SubName NVARCHAR(100),
  IN IsHomeShow NVARCHAR(10), IN MediaTitle NVARCHAR(100), IN SubTypeID CHAR(36),
  IN FileList NVARCHAR(2000), IN HtmlTitle NVARCHAR(100), IN HtmlKey NVARCHAR(100),
  IN HtmlDesc NVARCHAR(200), OUT ReturnValue NVARCHAR(500))
BEGIN
  DECLARE rid CHAR(36);
  DECLARE sn INT;
  DECLARE cid, vid CHAR(36);
  SET cid = (SELECT t.CoreContentID FROM Product t WHERE t.ProductID = ProductID);
  SET vid = (SELECT t.ValuePointID FROM Product t WHERE t.ProductID = ProductID);
  CALL sp_SaveRichText(NULL, CoreContent, cid);
  CALL sp_SaveRichText(NULL, ValuePoint, vid);
  IF ProductID = '00000000-0000-0000-0000-000000000000' THEN
    SET ProductID = UPPER(UUID());
    SET sn = (SELECT IFNULL(MAX(t.SortNo), 0) + 1 FROM Product t);
    INSERT INTO Product(ProductID, ProductName, ProductType, LectorID, ProductStatus, SubName, IsHomeShow, MediaTitle, SubTypeID, CoreContentID, ValuePointID, SortNo, AddUser, AddTime, DelFlag)
    VALUES (ProductID, ProductName, ProductType, LectorID, ProductStatus, SubName, IsHomeShow, MediaTitle, SubTypeID, cid, vid, sn, UserID, NOW(), 0);
  ELSE
    UPDATE Product t SET t.ProductName = ProductName, t.ProductType = ProductType, t.LectorID = LectorID, t.ProductStatus = ProductStatus, t.SubName = SubName, t.IsHomeShow = IsHomeShow, t.MediaTitle = MediaTitle, t.SubTypeID = SubTypeID, t.CoreContentID = cid, t.ValuePointID = vid, t.UpdateUser = UserID, t.UpdateTime = NOW()
    WHERE t.ProductID = ProductID;
  END IF;
  CALL sp_SaveRichText(ProductID, Contents, rid);
  CALL sp_SaveHtmlKey(ProductID, 'Product', HtmlTitle, HtmlKey, HtmlDesc);
  CALL sp_SaveFileList(ProductID, UserID, FileList);
  SET ReturnValue = '1';
END //

-- 编辑讲师：富文本ID记入 ContentID
CREATE PROCEDURE sp_EditLector(
  IN LectorID CHAR(36), IN LectorName NVARCHAR(20), IN LectorType CHAR(36), IN Overview NVARCHAR(2000),
  IN LectorCourse NVARCHAR(200), IN ServiceFirm NVARCHAR(2000), IN Houor NVARCHAR(500),
  IN Professback NVARCHAR(1000), IN Expansion NVARCHAR(2000), IN UserID CHAR(36),
  IN HtmlTitle NVARCHAR(100), IN HtmlKey NVARCHAR(100), IN HtmlDesc NVARCHAR(200), IN Contents LONGTEXT,
  IN LectorPosition NVARCHAR(50), IN FileList NVARCHAR(2000), OUT ReturnValue NVARCHAR(500))
BEGIN
  DECLARE rid CHAR(36);
  DECLARE sn INT;
  IF LectorID = '00000000-0000-0000-0000-000000000000' THEN
    SET LectorID = UPPER(UUID());
    SET sn = (SELECT IFNULL(MAX(t.SortNo), 0) + 1 FROM Lector t);
    INSERT INTO Lector(LectorID, LectorName, LectorType, Overview, LectorCourse, ServiceFirm, Houor, Professback, Expansion, LectorPosition, SortNo, AddUser, AddTime, DelFlag)
    VALUES (LectorID, LectorName, LectorType, Overview, LectorCourse, ServiceFirm, Houor, Professback, Expansion, LectorPosition, sn, UserID, NOW(), 0);
  ELSE
    UPDATE Lector t SET t.LectorName = LectorName, t.LectorType = LectorType, t.Overview = Overview, t.LectorCourse = LectorCourse, t.ServiceFirm = ServiceFirm, t.Houor = Houor, t.Professback = Professback, t.Expansion = Expansion, t.LectorPosition = LectorPosition, t.UpdateUser = UserID, t.UpdateTime = NOW()
    WHERE t.LectorID = LectorID;
  END IF;
  CALL sp_SaveRichText(LectorID, Contents, rid);
  UPDATE Lector t SET t.ContentID = rid WHERE t.LectorID = LectorID;
  CALL sp_SaveHtmlKey(LectorID, 'Lector', HtmlTitle, HtmlKey, HtmlDesc);
  CALL sp_SaveFileList(LectorID, UserID, FileList);
  SET ReturnValue = '1';
END //

-- 编辑分公司：富文本ID记入 ContentID
CREATE PROCEDURE sp_EditDepartment(
  IN DeptID CHAR(36), IN DeptName NVARCHAR(50), IN LeaderName NVARCHAR(50), IN DeptTel NVARCHAR(50),
  IN DeptFax NVARCHAR(50), IN Address NVARCHAR(100), IN UserID CHAR(36), IN Contents LONGTEXT,
  IN Signatrue NVARCHAR(50), IN Exp1 NVARCHAR(50), IN Exp2 NVARCHAR(50), IN HtmlTitle NVARCHAR(100),
  IN HtmlKey NVARCHAR(100), IN HtmlDesc NVARCHAR(200), IN FileList NVARCHAR(2000),
  OUT ReturnValue NVARCHAR(500))
BEGIN
  DECLARE rid CHAR(36);
  DECLARE sn INT;
  IF DeptID = '00000000-0000-0000-0000-000000000000' THEN
    SET DeptID = UPPER(UUID());
    SET sn = (SELECT IFNULL(MAX(t.SortNo), 0) + 1 FROM Department t);
    INSERT INTO Department(DeptID, DeptName, LeaderName, DeptTel, DeptFax, Address, Signatrue, Exp1, Exp2, SortNo, AddUser, AddTime, DelFlag)
    VALUES (DeptID, DeptName, LeaderName, DeptTel, DeptFax, Address, Signatrue, Exp1, Exp2, sn, UserID, NOW(), 0);
  ELSE
    UPDATE Department t SET t.DeptName = DeptName, t.LeaderName = LeaderName, t.DeptTel = DeptTel, t.DeptFax = DeptFax, t.Address = Address, t.Signatrue = Signatrue, t.Exp1 = Exp1, t.Exp2 = Exp2, t.UpdateUser = UserID, t.UpdateTime = NOW()
    WHERE t.DeptID = DeptID;
  END IF;
  CALL sp_SaveRichText(DeptID, Contents, rid);
  UPDATE Department t SET t.ContentID = rid WHERE t.DeptID = DeptID;
  CALL sp_SaveHtmlKey(DeptID, 'Department', HtmlTitle, HtmlKey, HtmlDesc);
  CALL sp_SaveFileList(DeptID, UserID, FileList);
  SET ReturnValue = '1';
END //

-- 编辑字典：IsExpire 为JSON中的文本（true、1 为有效）
CREATE PROCEDURE sp_EditDict(
  IN DictID CHAR(36), IN DictName NVARCHAR(50), IN DictTypeID CHAR(36), IN DictDesc NVARCHAR(250),
  IN IsExpire NVARCHAR(10), IN FileList NVARCHAR(2000), IN UserID CHAR(36), IN HtmlTitle NVARCHAR(100),
  IN HtmlKey NVARCHAR(100), IN HtmlDesc NVARCHAR(200), OUT ReturnValue NVARCHAR(500))
BEGIN
  DECLARE rid CHAR(36);
  DECLARE sn INT;
  IF DictID = '00000000-0000-0000-0000-000000000000' THEN
    SET DictID = UPPER(UUID());
    SET sn = (SELECT IFNULL(MAX(t.SortNo), 0) + 1 FROM Dict t);
    INSERT INTO Dict(DictID, DictName, DictTypeID, DictDesc, IsExpire, SortNo, AddUser, AddTime, DelFlag)
    VALUES (DictID, DictName, DictTypeID, DictDesc, IF(LOWER(IsExpire) IN ('true', '1'), 1, 0), sn, UserID, NOW(), 0);
  ELSE
    UPDATE Dict t SET t.DictName = DictName, t.DictTypeID = DictTypeID, t.DictDesc = DictDesc, t.IsExpire = IF(LOWER(IsExpire) IN ('true', '1'), 1, 0), t.UpdateUser = UserID, t.UpdateTime = NOW()
    WHERE t.DictID = DictID;
  END IF;
  CALL sp_SaveHtmlKey(DictID, 'Dict', HtmlTitle, HtmlKey, HtmlDesc);
  CALL sp_SaveFileList(DictID, UserID, FileList);
  SET ReturnValue = '1';
END //

-- 编辑首页：描述存为富文本，ID记入 DescID
CREATE PROCEDURE sp_EditHome(
  IN ID CHAR(36), IN ProductID CHAR(36), IN `Desc` LONGTEXT, IN BgColor NVARCHAR(50),
  IN FontColor NVARCHAR(50), IN MoreColor NVARCHAR(50), IN Exp1 NVARCHAR(50), IN Exp2 NVARCHAR(50),
  IN Exp3 NVARCHAR(50), IN UserID CHAR(36), IN HtmlTitle NVARCHAR(100), IN HtmlKey NVARCHAR(100),
  IN HtmlDesc NVARCHAR(200), IN FileList NVARCHAR(2000), OUT ReturnValue NVARCHAR(500))
BEGIN
  DECLARE rid CHAR(36);
  DECLARE sn INT;
  IF ID = '00000000-0000-0000-0000-000000000000' THEN
    SET ID = UPPER(UUID());
    SET sn = (SELECT IFNULL(MAX(t.SortNo), 0) + 1 FROM Home t);
    INSERT INTO Home(ID, ProductID, BgColor, FontColor, MoreColor, Exp1, Exp2, Exp3, SortNo, AddUser, AddTime, DelFlag)
    VALUES (ID, ProductID, BgColor, FontColor, MoreColor, Exp1, Exp2, Exp3, sn, UserID, NOW(), 0);
  ELSE
    UPDATE Home t SET t.ProductID = ProductID, t.BgColor = BgColor, t.FontColor = FontColor, t.MoreColor = MoreColor, t.Exp1 = Exp1, t.Exp2 = Exp2, t.Exp3 = Exp3, t.UpdateUser = UserID, t.UpdateTime = NOW()
    WHERE t.ID = ID;
  END IF;
  CALL sp_SaveRichText(ID, `Desc`, rid);
  UPDATE Home t SET t.DescID = rid WHERE t.ID = ID;
  CALL sp_SaveHtmlKey(ID, 'Home', HtmlTitle, HtmlKey, HtmlDesc);
  CALL sp_SaveFileList(ID, UserID, FileList);
  SET ReturnValue = '1';
END //

-- 编辑客户见证（图片区）
CREATE PROCEDURE sp_EditWitness(
  IN ID CHAR(36), IN CustomerName NVARCHAR(100), IN Name NVARCHAR(100), IN Title NVARCHAR(100),
  IN Summary NVARCHAR(250), IN Area NVARCHAR(250), IN Trade NVARCHAR(250), IN Cource NVARCHAR(250),
  IN Remark NVARCHAR(250), IN UserID CHAR(36), IN Contents LONGTEXT, IN HtmlTitle NVARCHAR(100),
  IN HtmlKey NVARCHAR(100), IN HtmlDesc NVARCHAR(200), IN FileList NVARCHAR(2000), IN TypeID CHAR(36),
  IN ProductID CHAR(36), OUT ReturnValue NVARCHAR(500))
BEGIN
  DECLARE rid CHAR(36);
  DECLARE sn INT;
  IF ID = '00000000-0000-0000-0000-000000000000' THEN
    SET ID = UPPER(UUID());
    SET sn = (SELECT IFNULL(MAX(t.SortNo), 0) + 1 FROM Witness t);
    INSERT INTO Witness(ID, CustomerName, Name, Title, Summary, Area, Trade, Cource, Remark, TypeID, ProductID, SortNo, AddUser, AddTime, DelFlag)
    VALUES (ID, CustomerName, Name, Title, Summary, Area, Trade, Cource, Remark, TypeID, ProductID, sn, UserID, NOW(), 0);
  ELSE
    UPDATE Witness t SET t.CustomerName = CustomerName, t.Name = Name, t.Title = Title, t.Summary = Summary, t.Area = Area, t.Trade = Trade, t.Cource = Cource, t.Remark = Remark, t.TypeID = TypeID, t.ProductID = ProductID, t.UpdateUser = UserID, t.UpdateTime = NOW()
    WHERE t.ID = ID;
  END IF;
  CALL sp_SaveRichText(ID, Contents, rid);
  CALL sp_SaveHtmlKey(ID, 'Witness', HtmlTitle, HtmlKey, HtmlDesc);
  CALL sp_SaveFileList(ID, UserID, FileList);
  SET ReturnValue = '1';
END //

DELIMITER ;
