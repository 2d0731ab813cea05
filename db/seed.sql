-- 运行所需的数据（其他语言的模板暂用英文）：API 参数校验的消息模板（300.255.N）与 app key 错误（300.152.3）
INSERT INTO trade.MessageFormats (MainCode, FunctionId, SubCode, CnMessage, EnMessage, ThMessage) VALUES
(300, 255, 1, '参数{0}的值{1}不是有效的布尔值', 'Parameter {0}: {1} is not a valid boolean', 'พารามิเตอร์ {0}: {1} ไม่ใช่ค่าบูลีนที่ถูกต้อง'),
(300, 255, 2, '参数{0}不能为空', 'Parameter {0} is required', 'ต้องระบุพารามิเตอร์ {0}'),
(300, 255, 3, '参数{0}的值{1}不是有效的长整数', 'Parameter {0}: {1} is not a valid long integer', 'พารามิเตอร์ {0}: {1} ไม่ใช่จำนวนเต็มยาวที่ถูกต้อง'),
(300, 255, 4, '参数{0}的值{1}不是有效的数字', 'Parameter {0}: {1} is not a valid decimal', 'พารามิเตอร์ {0}: {1} ไม่ใช่ตัวเลขที่ถูกต้อง'),
(300, 255, 5, '参数{0}的值{1}不是有效的整数', 'Parameter {0}: {1} is not a valid integer', 'พารามิเตอร์ {0}: {1} ไม่ใช่จำนวนเต็มที่ถูกต้อง'),
(300, 255, 6, '参数{0}的长度不能超过{1}', 'Parameter {0} must not be longer than {1}', 'พารามิเตอร์ {0} ต้องยาวไม่เกิน {1}'),
(300, 255, 7, '参数{0}不是有效的日期', 'Parameter {0} is not a valid date', 'พารามิเตอร์ {0} ไม่ใช่วันที่ที่ถูกต้อง'),
(300, 255, 8, '参数{0}不是有效的日期时间', 'Parameter {0} is not a valid date and time', 'พารามิเตอร์ {0} ไม่ใช่วันที่และเวลาที่ถูกต้อง'),
(300, 255, 9, '参数{0}不能小于{1}', 'Parameter {0} must not be less than {1}', 'พารามิเตอร์ {0} ต้องไม่น้อยกว่า {1}'),
(300, 255, 10, '参数{0}的值{1}不是有效的GUID', 'Parameter {0}: {1} is not a valid GUID', 'พารามิเตอร์ {0}: {1} ไม่ใช่ GUID ที่ถูกต้อง'),
(300, 255, 11, '参数{0}的值{1}只能是0或1', 'Parameter {0}: {1} must be 0 or 1', 'พารามิเตอร์ {0}: {1} ต้องเป็น 0 หรือ 1'),
(300, 255, 12, '参数{0}的值{1}不是有效的字节值', 'Parameter {0}: {1} is not a valid byte', 'พารามิเตอร์ {0}: {1} ไม่ใช่ค่าไบต์ที่ถูกต้อง'),
(300, 255, 13, '参数{0}的值{1}不是有效的网址', 'Parameter {0}: {1} is not a valid URL', 'พารามิเตอร์ {0}: {1} ไม่ใช่ URL ที่ถูกต้อง'),
(300, 255, 14, '参数{0}的值{1}不是有效的邮箱', 'Parameter {0}: {1} is not a valid email', 'พารามิเตอร์ {0}: {1} ไม่ใช่อีเมลที่ถูกต้อง'),
(300, 255, 15, '参数{0}的银行{1}不存在', 'Parameter {0}: bank {1} does not exist', 'พารามิเตอร์ {0}: ไม่มีธนาคาร {1}'),
(300, 255, 16, '参数{0}的值{1}不是有效的币种代码', 'Parameter {0}: {1} is not a valid currency code', 'พารามิเตอร์ {0}: {1} ไม่ใช่รหัสสกุลเงินที่ถูกต้อง'),
(300, 255, 17, '参数{0}的值{1}不是两位国家代码', 'Parameter {0}: {1} is not a two-letter country code', 'พารามิเตอร์ {0}: {1} ไม่ใช่รหัสประเทศสองตัวอักษร'),
(300, 255, 18, '参数{0}的国家{1}不存在', 'Parameter {0}: country {1} does not exist', 'พารามิเตอร์ {0}: ไม่มีประเทศ {1}'),
(300, 255, 19, '客户{0}与用户{1}不匹配', 'Customer {0} does not match user {1}', 'ลูกค้า {0} ไม่ตรงกับผู้ใช้ {1}'),
(300, 255, 20, '参数{0}的值{1}不在字典{2}中，可选值：{3}', 'Parameter {0}: {1} is not in dictionary {2}; allowed: {3}', 'พารามิเตอร์ {0}: {1} ไม่อยู่ในพจนานุกรม {2} ค่าที่ใช้ได้: {3}'),
(300, 255, 21, '参数{0}的值{1}长度不能少于{2}', 'Parameter {0}: {1} must not be shorter than {2}', 'พารามิเตอร์ {0}: {1} ต้องยาวไม่น้อยกว่า {2}'),
(300, 152, 3, '无效的app_key或app_secret', 'Invalid app_key or app_secret', 'app_key หรือ app_secret ไม่ถูกต้อง');

-- 汇率错误（BasicService：300.67.1 币种不存在，300.67.2 无此汇率）
INSERT INTO trade.MessageFormats (MainCode, FunctionId, SubCode, CnMessage, EnMessage, ThMessage) VALUES
(300, 67, 1, '币种{0}或{1}不存在', 'Currency {0} or {1} does not exist', 'ไม่มีสกุลเงิน {0} หรือ {1}'),
(300, 67, 2, '未设置{0}到{1}的汇率', 'No exchange rate from {0} to {1}', 'ไม่มีอัตราแลกเปลี่ยนจาก {0} เป็น {1}');
UPDATE trade.MessageFormats SET KhMessage = EnMessage, VnMessage = EnMessage, IdMessage = EnMessage, PEMessage = EnMessage;

-- 异常快递公司（BasicService.GetNoNormalLogisticsCompany）
INSERT INTO basic.Companies (CompanyId, CompanyName, CnName, EnName) VALUES (1160128, '异常快递公司', '异常快递公司', 'Abnormal logistics company');
INSERT INTO basic.Company2CompanyTypes VALUES (1160128, 1);

-- 国家（未知国家的物流公司按中国查找）
INSERT INTO basic.Countries (CountryCode, CountryName, CnName, EnName) VALUES ('CN', '中国', '中国', 'China'), ('TH', 'ประเทศไทย', '泰国', 'Thailand');

-- 币种与网站 1 的汇率（人民币换算到各国币种；爬虫无 rateJson 时按此换算）
INSERT INTO basic.Currencies (Code, Name, CnName, EnName) VALUES ('RMB', '人民币', '人民币', 'Yuan'), ('THB', 'บาท', '泰铢', 'Baht'),
('VND', 'đồng', '越南盾', 'Dong'), ('IDR', 'rupiah', '印尼盾', 'Rupiah'), ('KHR', 'រៀល', '柬埔寨瑞尔', 'Riel');
INSERT INTO basic.ExchangeRates (WebsiteId, LevelId, DirectionId, FromCode, ToCode, Rate) VALUES
(1, 1, 1, 'RMB', 'RMB', 1), (1, 1, 1, 'RMB', 'THB', 4.8), (1, 1, 1, 'RMB', 'VND', 3500), (1, 1, 1, 'RMB', 'IDR', 2250), (1, 1, 1, 'RMB', 'KHR', 560);

-- 门户的前台网站（本机以 localhost 访问时为 hostName=test.storefront.example）与替身后台接口 stubs/data/portal.json 的 app key/secret
INSERT INTO passport.FrontWebsites (WebsiteId, WebsiteName, HomePage, CountryCode, DefaultCurrencyCode, AppKey, AppSecret, NativeWarehouseId)
VALUES (1, 'Mellatec Thailand', 'https://test.storefront.example/', 'TH', 'THB', 'th-storefront', '3f9c1e7a5b2d4c68', 1);
-- Passport 应用（portal/web.config 的 PassportApplicationId）与替身后台的会员 somchai 登录后的会话
INSERT INTO passport.Applications (ApplicationId, UniqueId, ApplicationName) VALUES (1, '9a4f3c52-0d6e-4c1b-8f57-0c9e2d1b7a10', 'Passport');
INSERT INTO basic.Customers (CustomerId, CustomerCode, CustomerName, Email, Mobile, IsMobileVerified, Language, Country, DefaultCurrencyCode, FrontWebsiteId)
VALUES (1, 'C001', 'สมชาย', 'somchai@example.com', '0812345678', true, 'TH', 'TH', 'THB', 1);
INSERT INTO basic.MemberLoginAccounts (CustomerId, Username) VALUES (1, 'somchai');
INSERT INTO passport.CustomerSessions VALUES ('6d1f4a8e-2b7c-4e39-9a05-3c8b7f2e1d64', 1, 1);

-- 淘宝采购的开放平台账号：3001 用 Dorbetix（AccountTypeId 2），3002 用淘宝全球 IOP（AccountTypeId 3，SessionKey 为替身 stubs/data/taobao.json 认可的访问令牌）
INSERT INTO basic.Open1688KeyInfos (Id, AppKey, AppSecret, AccountTypeId, MasterAccountId) VALUES
(1, 'dorbetix-mellatec', 'dorbetix-secret-91c2', 2, 3001), (2, '501234', 'iop-secret-5d8e0b', 3, 3002);
INSERT INTO basic.MallAgentAccounts (AccountId, Open1688Id, SessionKey, RefreshToken) VALUES
(3001, 1, NULL, NULL), (3002, 2, '50000601a07zRhtz9pFbWq1d2c3e4f5g6h7i8j9k0', NULL);

-- 1688 开放平台的应用与账号（令牌为替身 stubs/data/alibaba.json 认可的）：1160478 物流同步，1160501 采购，1160502 跨境下单，
-- 1160510 审核范围，1160520 跨境多语言范围，1160530 分销（901），1160540 返利
INSERT INTO basic.Open1688KeyInfos (Id, AppKey, AppSecret, AccountTypeId, MasterAccountId, IsOverseasInterface) VALUES
(3, '1688-purchase', 'purchase-secret-c3d4', 1, 1160501, false), (4, '1688-cross', 'cross-secret-g7h8', 1, 1160502, true),
(5, '1688-intl', 'intl-secret-e5f6', 1, 1160520, false), (6, '1688-isv-mellatec', 'isv-secret-a1b2', 1, 1160478, false);
INSERT INTO basic.MallAgentAccounts (AccountId, Open1688Id, SessionKey, RefreshToken, ScopeTypeId, Is901, IsRebate) VALUES
(1160478, 6, 'tok-wms-1160478', NULL, NULL, false, false), (1160501, 3, 'tok-buyer-1160501', 'refresh-1160501', NULL, false, false),
(1160502, 4, 'tok-cross-1160502', NULL, NULL, false, false), (1160510, 3, 'tok-audit-1160510', NULL, 1, false, false),
(1160520, 5, 'tok-intl-1160520', NULL, 2, false, false), (1160530, 6, 'tok-fx-1160530', NULL, NULL, true, false),
(1160540, 6, 'tok-rebate-1160540', NULL, NULL, false, true);
