-- 数据库结构：程序第一次启动时（数据库文件不存在）执行。
CREATE TABLE Account (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    AccountName TEXT NOT NULL,
    AccountType INTEGER NOT NULL DEFAULT 1,
    TaobaoLoginParams_AppKey TEXT,
    TaobaoLoginParams_AppSecret TEXT,
    AutoDelivery INTEGER NOT NULL DEFAULT 0,
    ChatToolDelivery INTEGER NOT NULL DEFAULT 1,
    RemarkDelivery INTEGER NOT NULL DEFAULT 1,
    AccountEmailDelivery INTEGER NOT NULL DEFAULT 0,
    MessageBoxEmailDelivery INTEGER NOT NULL DEFAULT 0,
    ScanUnDeliveryOrderCycle INTEGER NOT NULL DEFAULT 30,
    ScanUnDeliveryOrder_First_Days INTEGER NOT NULL DEFAULT 3,
    ScanUnDeliveryOrder_SecondMore_Minute INTEGER NOT NULL DEFAULT 60,
    ScanUnEvaluateOrderCycle INTEGER NOT NULL DEFAULT 600,
    NoticeMinimumNumberOfInventory INTEGER NOT NULL DEFAULT 3,
    InventoryNotice_Software INTEGER NOT NULL DEFAULT 1,
    EvaluateType INTEGER,
    EvaluateContent TEXT,
    Email TEXT,
    Inform_CopyToMe INTEGER NOT NULL DEFAULT 0,
    Inform_SenderEmail TEXT,
    Inform_SenderName TEXT,
    Inform_SenderUserLoginName TEXT,
    Inform_SenderUserPassword TEXT,
    Inform_SenderSMTPServerUrl TEXT
);
CREATE TABLE AccountLog (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    AccountId INTEGER NOT NULL,
    AddTime DATETIME NOT NULL,
    Subject TEXT,
    Remark TEXT
);
CREATE TABLE Product (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    AccountId INTEGER NOT NULL,
    ProductName TEXT NOT NULL,
    ProductFullName TEXT NOT NULL,
    ProductRemark TEXT,
    IsSendCard INTEGER NOT NULL DEFAULT 1,
    IsVirtual INTEGER NOT NULL DEFAULT 1,
    MaxBuyLimit INTEGER NOT NULL DEFAULT 10
);
CREATE TABLE ChargeCard (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    ProductId INTEGER NOT NULL,
    CardNo TEXT NOT NULL,
    CardPassword TEXT NOT NULL,
    IsUsed INTEGER NOT NULL DEFAULT 0,
    Buyer TEXT,
    OrderNo TEXT
);
CREATE TABLE BlackList (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    AccountId INTEGER NOT NULL,
    Buyer TEXT NOT NULL
);
CREATE TABLE EmailInform (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    AccountId INTEGER NOT NULL,
    AddTime DATETIME NOT NULL,
    Receiver TEXT,
    Subject TEXT,
    Content TEXT,
    Status INTEGER NOT NULL
);
CREATE TABLE RemarkInform (
    Id INTEGER PRIMARY KEY AUTOINCREMENT,
    AccountId INTEGER NOT NULL,
    AddTime DATETIME NOT NULL,
    Receiver TEXT,
    Remark TEXT,
    Subject TEXT,
    Status INTEGER NOT NULL
);
