-- 我的、审批流程、请假、外出报备、出款、工作总结
-- 几个模块共用的表用 IF NOT EXISTS
CREATE TABLE emplpower (
    emplid int NOT NULL,
    module varchar(50) NOT NULL,      -- APP、售后、流程名称
    power  varchar(50) NOT NULL,      -- 巡店、出款确认……
    PRIMARY KEY (emplid, module, power)
);
-- 系统参数：按组（kind）取
CREATE TABLE parameter (
    id     serial PRIMARY KEY,
    kind   varchar(50) NOT NULL,
    pname  varchar(50) NOT NULL DEFAULT '',
    pvalue varchar(500) NOT NULL DEFAULT '',
    sort   int NOT NULL DEFAULT 0
);
-- 跟进：审批
ALTER TABLE genjin ADD COLUMN IF NOT EXISTS spstatu varchar(20) NOT NULL DEFAULT '';
ALTER TABLE genjin ADD COLUMN IF NOT EXISTS spyj varchar(500) NOT NULL DEFAULT '';
ALTER TABLE genjin ADD COLUMN IF NOT EXISTS spemplid int NOT NULL DEFAULT 0;
ALTER TABLE genjin ADD COLUMN IF NOT EXISTS sptime timestamp;
ALTER TABLE genjin ADD COLUMN IF NOT EXISTS ghrq varchar(20) NOT NULL DEFAULT '';

-- 工作总结
CREATE TABLE doc (
    docid       serial PRIMARY KEY,
    emplid      int NOT NULL,
    emplname    varchar(50) NOT NULL DEFAULT '',
    deptid      int NOT NULL DEFAULT 0,
    ugc         text NOT NULL DEFAULT '',
    createtime  timestamp NOT NULL DEFAULT now(),
    yelp        text NOT NULL DEFAULT '',        -- 点评
    yelpid      int NOT NULL DEFAULT 0,
    yelpname    varchar(50) NOT NULL DEFAULT '',
    ycreatetime timestamp                        -- 点评时间
);

-- 流程内容、审批流程、各步审批人
CREATE TABLE taskproc (
    id      serial PRIMARY KEY,
    name    varchar(50) NOT NULL,
    ftppath varchar(100) NOT NULL DEFAULT ''     -- 附件目录
);
CREATE TABLE proce (
    proceid    serial PRIMARY KEY,
    taskprocid int NOT NULL,
    procename  varchar(100) NOT NULL
);
CREATE TABLE proceemp (
    id       serial PRIMARY KEY,
    proceid  int NOT NULL,
    step     int NOT NULL DEFAULT 1,
    emplid   int NOT NULL,
    opertype varchar(20) NOT NULL DEFAULT '审批'  -- 审批 / 知会
);
-- 流程（申请）
CREATE TABLE process (
    workid     serial PRIMARY KEY,
    taskname   varchar(50) NOT NULL,
    proceid    int NOT NULL DEFAULT 0,
    emplid     int NOT NULL,
    content    varchar(1000) NOT NULL DEFAULT '',
    statu      varchar(20) NOT NULL DEFAULT '审批中',
    opertype   varchar(20) NOT NULL DEFAULT '审批',
    paydate    date,                               -- 出款日期
    payaccount varchar(100) NOT NULL DEFAULT '',   -- 出款账号
    ckemplid   int NOT NULL DEFAULT 0,
    ckemplname varchar(50) NOT NULL DEFAULT '',
    addtime    timestamp NOT NULL DEFAULT now()
);
-- 待办（发给审批人 / 知会人）
CREATE TABLE procenews (
    id        serial PRIMARY KEY,
    workid    int NOT NULL,
    taskname  varchar(50) NOT NULL,
    emplid    int NOT NULL,
    opertype  varchar(20) NOT NULL DEFAULT '审批',
    procename varchar(100) NOT NULL DEFAULT '',
    isdone    int NOT NULL DEFAULT 0,
    addtime   timestamp NOT NULL DEFAULT now()
);
-- 审批记录
CREATE TABLE processjl (
    id       serial PRIMARY KEY,
    workid   int NOT NULL,
    emplid   int NOT NULL,
    emplname varchar(50) NOT NULL DEFAULT '',
    result   varchar(20) NOT NULL DEFAULT '',
    spyj     varchar(500) NOT NULL DEFAULT '',
    addtime  timestamp NOT NULL DEFAULT now()
);
-- 收款、扣款、发票、收据、退款、其它
CREATE TABLE process_sk (
    id     serial PRIMARY KEY,
    workid int NOT NULL,
    kind   varchar(20) NOT NULL,
    money  numeric(12,2) NOT NULL DEFAULT 0,
    skdate date NOT NULL DEFAULT current_date,
    remark varchar(200) NOT NULL DEFAULT ''
);
CREATE TABLE process_fj (
    id     serial PRIMARY KEY,
    workid int NOT NULL,
    fjmc   varchar(200) NOT NULL,
    bbxx   varchar(50) NOT NULL DEFAULT '',
    xtwjm  varchar(200) NOT NULL
);
-- 出款账号
CREATE TABLE ckzh (
    id serial PRIMARY KEY,
    zh varchar(100) NOT NULL
);
-- 出勤登记（带看客户时的担任 / 助理）
CREATE TABLE gsr (
    id       serial PRIMARY KEY,
    custid   int NOT NULL,
    emplid   int NOT NULL,
    content  varchar(500) NOT NULL DEFAULT '',
    statu    varchar(20) NOT NULL DEFAULT '待审批',
    isinsert int NOT NULL DEFAULT 0
);
-- 请假
CREATE TABLE qjxx (
    id          serial PRIMARY KEY,
    emplid      int NOT NULL,
    qjlb        varchar(20) NOT NULL,
    qjqsrq      varchar(20) NOT NULL,
    qjqssj      varchar(20) NOT NULL DEFAULT '',
    qjjsrq      varchar(20) NOT NULL,
    qjjssj      varchar(20) NOT NULL DEFAULT '',
    qjts        numeric(6,1) NOT NULL DEFAULT 0,
    qjsy        varchar(500) NOT NULL DEFAULT '',
    spemplid    int NOT NULL DEFAULT 0,
    spyj        varchar(500) NOT NULL DEFAULT '',
    spjg        varchar(20) NOT NULL DEFAULT '',
    creatorid   int NOT NULL DEFAULT 0,
    creatorname varchar(50) NOT NULL DEFAULT '',
    addtime     timestamp NOT NULL DEFAULT now()
);
-- 外出报备
CREATE TABLE wcbb (
    id          serial PRIMARY KEY,
    emplid      int NOT NULL,
    bbrq        varchar(20) NOT NULL,
    bbsj        varchar(20) NOT NULL DEFAULT '',
    bbdd        varchar(200) NOT NULL DEFAULT '',
    bbsy        varchar(500) NOT NULL DEFAULT '',
    creatorid   int NOT NULL DEFAULT 0,
    creatorname varchar(50) NOT NULL DEFAULT '',
    remark      varchar(200) NOT NULL DEFAULT '',
    spzt        varchar(10) NOT NULL DEFAULT 'N',
    addtime     timestamp NOT NULL DEFAULT now()
);

INSERT INTO parameter (kind, pname, pvalue) VALUES ('工作总结', '字数', '200');
INSERT INTO taskproc (name, ftppath) VALUES ('请款', 'qk'), ('请假', 'qj');
INSERT INTO proce (taskprocid, procename) VALUES (1, '门店请款');
INSERT INTO proceemp (proceid, step, emplid, opertype) VALUES (1, 1, 2, '审批');
INSERT INTO ckzh (zh) VALUES ('工商银行 6222000000000001'), ('建设银行 6217000000000002');
