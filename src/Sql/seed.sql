-- 初始数据：管理员 admin / admin123（密码为MD5大写十六进制）
INSERT INTO SysUser(UserID, Name, LoginName, Password, IsExpire, ExpireDate)
VALUES ('6F9619FF-8B86-D011-B42D-00C04FC964FF', '管理员', 'admin', UPPER(MD5('admin123')), 0, '2099-12-31');

-- 代码中按GUID引用的行：字典类别（图片区类别、讲师类别）、活动图片集、总公司
INSERT INTO DictType(TypeID, TypeName, DelFlag) VALUES
  ('A46B6731-B1D4-4347-86D7-84F0B7321964', '图片区类别', 0),
  ('9B9F816B-2294-4370-8E39-D815D237B67C', '讲师类别', 0);
INSERT INTO Dict(DictID, DictName, DictTypeID, DictDesc, IsExpire, SortNo, AddTime, DelFlag) VALUES
  ('3A4FED55-81BA-459D-B7FD-4C49DF63F033', '活动图片集', 'A46B6731-B1D4-4347-86D7-84F0B7321964', '', 1, 1, NOW(), 0);
INSERT INTO Department(DeptID, DeptName, SortNo, AddTime, DelFlag) VALUES
  ('E810F31E-BCE9-4714-94D2-EB6C085D62A5', '总公司', 1, NOW(), 0);

-- 静态页面默认标题、关键字、描述（WebHtmlKey.GetWebHtmlKeyList 找不到时使用）
INSERT INTO WebHtmlKey(ID, SourceID, TableName, IsList, HtmlTitle, HtmlKey, HtmlDesc, DelFlag) VALUES
  ('C0A80101-0000-4000-8000-000000000001', NULL, '', 'True', 'PelviVio', 'PelviVio', 'PelviVio', 0);
