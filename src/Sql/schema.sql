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
