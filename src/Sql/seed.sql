-- 初始数据：管理员 admin / admin123（密码为MD5大写十六进制）
INSERT INTO SysUser(UserID, Name, LoginName, Password, IsExpire, ExpireDate)
VALUES ('6F9619FF-8B86-D011-B42D-00C04FC964FF', '管理员', 'admin', UPPER(MD5('admin123')), 0, '2099-12-31');
