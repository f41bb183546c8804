-- PK 申请、回款、统计与等额奖（部门、员工、业绩用核心表）

-- PK 权限：设置申请时间、确认回款、查看统计
CREATE TABLE hy_power (
    emplid          int PRIMARY KEY,
    issettime       int NOT NULL DEFAULT 0,
    isreceivables   int NOT NULL DEFAULT 0,
    isstatistical   int NOT NULL DEFAULT 0
);

-- 申请时间窗口：1 月度、2 半年度、3 年度、4 冠军（yyyy-MM-dd HH:mm）
CREATE TABLE hy_applytime (
    categoryid int PRIMARY KEY,
    starttime  varchar(16) NOT NULL DEFAULT '',
    endtime    varchar(16) NOT NULL DEFAULT '',
    emplid     int NOT NULL DEFAULT 0,
    addtime    timestamp NOT NULL DEFAULT now()
);

-- PK 项目（1-13）下的奖励档，iszu 1 为组的档
CREATE TABLE hy_encourage (
    encourageid   serial PRIMARY KEY,
    categoryid    int NOT NULL,
    encouragename varchar(50) NOT NULL,
    money         numeric(12,2) NOT NULL DEFAULT 0,
    iszu          int NOT NULL DEFAULT 0
);

-- 申请（applyid 即 mainid）；ispayfor 1 为已回款
CREATE TABLE hy_apply (
    applyid       serial PRIMARY KEY,
    categoryid    int NOT NULL,
    emplid        int NOT NULL,
    emplname      varchar(50) NOT NULL DEFAULT '',
    deptid        int NOT NULL DEFAULT 0,
    deptname      varchar(100) NOT NULL DEFAULT '',
    encourageid   int NOT NULL DEFAULT 0,
    applynum      int NOT NULL DEFAULT 0,
    zuencourageid int NOT NULL DEFAULT 0,
    zuapplynum    int NOT NULL DEFAULT 0,
    kind          int NOT NULL DEFAULT 0,
    issq          int NOT NULL DEFAULT 0,
    isactive      int NOT NULL DEFAULT 0,
    ispayfor      int NOT NULL DEFAULT 0,
    payemplid     int NOT NULL DEFAULT 0,
    paytime       timestamp,
    addtime       timestamp(0) NOT NULL DEFAULT now()
);

-- 等额奖的财年月：报名、差欠展示时间（空串为未设），业绩数据已更新（个人 pdata、门店 cdata），每队奖金
CREATE TABLE hy_category (
    categoryid      serial PRIMARY KEY,
    categoryname    varchar(50) NOT NULL,
    dfdjbmstarttime varchar(20) NOT NULL DEFAULT '',
    dfdjbmendtime   varchar(20) NOT NULL DEFAULT '',
    cqstarttime     varchar(20) NOT NULL DEFAULT '',
    cqendtime       varchar(20) NOT NULL DEFAULT '',
    timenum         int NOT NULL DEFAULT 0,
    pdata           int NOT NULL DEFAULT 0,
    cdata           int NOT NULL DEFAULT 0,
    money           numeric(12,2) NOT NULL DEFAULT 0
);

-- 等额奖报名：战队名称、队长、战区；yj 为导入的业绩
CREATE TABLE hy_dfdj (
    id           serial PRIMARY KEY,
    categoryname varchar(50) NOT NULL,
    djlb         varchar(10) NOT NULL,      -- 个人 / 门店
    zq_deptid    int NOT NULL DEFAULT 0,
    dzid         int NOT NULL DEFAULT 0,
    zdmc         varchar(50) NOT NULL DEFAULT '',
    deptid       int NOT NULL DEFAULT 0,
    emplid       int NOT NULL DEFAULT 0,
    emplname     varchar(50) NOT NULL DEFAULT '',
    yj           numeric(12,2) NOT NULL DEFAULT 0,
    addtime      timestamp NOT NULL DEFAULT now()
);

INSERT INTO hy_power (emplid, issettime, isreceivables, isstatistical) VALUES (2, 1, 1, 1);
INSERT INTO hy_encourage (categoryid, encouragename, money, iszu)
VALUES (1, '500元档', 500, 0), (1, '1000元档', 1000, 0), (1, '组2000元档', 2000, 1);
INSERT INTO hy_category (categoryname, money) VALUES ('2024财年1月', 1000);
