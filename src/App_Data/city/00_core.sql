-- 城市库：核心表（登录、主页）。其余各模块的表在 city/ 下的其他文件里。
CREATE TABLE companyinfo (
    name  varchar(50) PRIMARY KEY,
    value varchar(500) NOT NULL DEFAULT ''
);

CREATE TABLE department (
    deptid   serial PRIMARY KEY,
    deptname varchar(100) NOT NULL,
    depttype varchar(50) NOT NULL DEFAULT '',
    parentid int NOT NULL DEFAULT 0,
    sort     int NOT NULL DEFAULT 0
);

CREATE TABLE employee (
    emplid       serial PRIMARY KEY,
    emplacco     varchar(50) NOT NULL UNIQUE,
    emplname     varchar(50) NOT NULL,
    pwd          varchar(64) NOT NULL,
    handpwd      varchar(64) NOT NULL DEFAULT '',
    deptid       int NOT NULL DEFAULT 0,
    dutyname     varchar(50) NOT NULL DEFAULT '员工',
    positionname varchar(50) NOT NULL DEFAULT '0',
    phone        varchar(20) NOT NULL DEFAULT '',
    statu        varchar(20) NOT NULL DEFAULT '正式',
    accostatu    varchar(20) NOT NULL DEFAULT '',
    iscommon     int NOT NULL DEFAULT 2,
    xin          int NOT NULL DEFAULT 1,
    esf          int NOT NULL DEFAULT 1,
    customer     int NOT NULL DEFAULT 1,
    xincustomer  int NOT NULL DEFAULT 1,
    yylb         int NOT NULL DEFAULT 1,
    customertop  int NOT NULL DEFAULT 50,
    showjgf      varchar(20) NOT NULL DEFAULT '',
    bid          varchar(100) NOT NULL DEFAULT '',   -- 绑定的设备
    isblack      int NOT NULL DEFAULT 0,
    lastip       varchar(50) NOT NULL DEFAULT '',
    lastaddr     varchar(200) NOT NULL DEFAULT '',
    pwdtime      timestamp NOT NULL DEFAULT now()
);

CREATE TABLE apptoken (
    emplid  int PRIMARY KEY,
    token   text NOT NULL,
    addtime timestamp NOT NULL DEFAULT now()
);

-- 考勤
CREATE TABLE kaoqin (
    id     serial PRIMARY KEY,
    emplid int NOT NULL,
    kqtime timestamp NOT NULL DEFAULT now()
);

CREATE TABLE build (
    buildid   serial PRIMARY KEY,
    buildname varchar(100) NOT NULL
);

CREATE TABLE house (
    houseid  serial PRIMARY KEY,
    buildid  int NOT NULL,
    fang     int NOT NULL DEFAULT 0,
    ting     int NOT NULL DEFAULT 0,
    wei      int NOT NULL DEFAULT 0,
    area     numeric(10,2) NOT NULL DEFAULT 0,
    price    numeric(12,2) NOT NULL DEFAULT 0,
    issale   int NOT NULL DEFAULT 1,
    emplid   int NOT NULL DEFAULT 0,
    deptid   int NOT NULL DEFAULT 0,
    statu    varchar(20) NOT NULL DEFAULT '有效',
    addtime  timestamp NOT NULL DEFAULT now()
);

CREATE TABLE customer (
    custid   serial PRIMARY KEY,
    custname varchar(50) NOT NULL,
    phone    varchar(20) NOT NULL DEFAULT '',
    emplid   int NOT NULL DEFAULT 0,
    deptid   int NOT NULL DEFAULT 0,
    statu    varchar(20) NOT NULL DEFAULT '有效',
    addtime  timestamp NOT NULL DEFAULT now()
);

-- 跟进
CREATE TABLE genjin (
    id      serial PRIMARY KEY,
    kind    varchar(20) NOT NULL DEFAULT '房源',
    objid   int NOT NULL DEFAULT 0,
    emplid  int NOT NULL,
    content varchar(1000) NOT NULL DEFAULT '',
    addtime timestamp NOT NULL DEFAULT now()
);

-- 成交业绩分配
CREATE TABLE protocol (
    id       serial PRIMARY KEY,
    emplid   int NOT NULL,
    deptid   int NOT NULL DEFAULT 0,
    distr    numeric(12,2) NOT NULL DEFAULT 0,
    signdate timestamp NOT NULL DEFAULT now()
);

-- 委托（网上委托分给经纪人）
CREATE TABLE entrust (
    id       serial PRIMARY KEY,
    emplid   int NOT NULL,
    name     varchar(50) NOT NULL DEFAULT '',
    phone    varchar(20) NOT NULL DEFAULT '',
    content  varchar(500) NOT NULL DEFAULT '',
    hascall  int NOT NULL DEFAULT 0,
    addtime  timestamp NOT NULL DEFAULT now()
);

-- 通知
CREATE TABLE notice (
    id      serial PRIMARY KEY,
    title   varchar(200) NOT NULL,
    content text NOT NULL DEFAULT '',
    url     varchar(300) NOT NULL DEFAULT '',
    emplid  int NOT NULL DEFAULT 0,          -- 收件人
    isstart int NOT NULL DEFAULT 0,          -- 启动时弹出
    isshow  int NOT NULL DEFAULT 0,          -- 已读
    addtime timestamp NOT NULL DEFAULT now()
);

-- 聚焦房源：每个部门每个时段推送一次
CREATE TABLE focus (
    focusid  serial PRIMARY KEY,
    houseid  int NOT NULL,
    emplid   int NOT NULL,
    deptid   int NOT NULL DEFAULT 0,
    addtime  timestamp NOT NULL DEFAULT now()
);
CREATE TABLE focuspower (
    emplid int PRIMARY KEY,
    power  int NOT NULL DEFAULT 1
);

-- 磨盘权限与按揭提醒
CREATE TABLE mp_quanxian (
    emplid int PRIMARY KEY,
    xianshi int NOT NULL DEFAULT 1
);
CREATE TABLE ajtx (
    id      serial PRIMARY KEY,
    emplid  int NOT NULL,
    content varchar(500) NOT NULL DEFAULT '',
    isdone  int NOT NULL DEFAULT 0,
    addtime timestamp NOT NULL DEFAULT now()
);

-- 新房报备（待确认的计入启动时的提醒）
CREATE TABLE xf_baobei (
    id      serial PRIMARY KEY,
    emplid  int NOT NULL,
    statu   varchar(20) NOT NULL DEFAULT '待确认',
    addtime timestamp NOT NULL DEFAULT now()
);

INSERT INTO companyinfo (name, value) VALUES ('公司名称', '示例地产'), ('400电话', '400-000-0000'), ('ftp', ''), ('版本', '');
INSERT INTO department (deptname, depttype) VALUES ('总部', '总部'), ('一分店', '门店');
-- 登录用户：账号 100001，密码 abc123（库中存 MD5）
INSERT INTO employee (emplacco, emplname, pwd, deptid, dutyname, phone)
VALUES ('100001', '张三', upper(md5('abc123')), 2, '员工', '13800000001'),
       ('100002', '李四', upper(md5('abc123')), 2, '店经理', '13800000002');
INSERT INTO build (buildname) VALUES ('示例花园');
INSERT INTO house (buildid, fang, ting, wei, area, price, emplid, deptid) VALUES (1, 3, 2, 1, 98.5, 1500000, 1, 2);
