-- 我的业绩、完善房客源、个人中心（收藏、关联、看电话、工作总结、首勘）

-- 房源详情用到的字段
ALTER TABLE house ADD COLUMN IF NOT EXISTS houseno     varchar(50) NOT NULL DEFAULT '';
ALTER TABLE house ADD COLUMN IF NOT EXISTS address     varchar(200) NOT NULL DEFAULT '';
ALTER TABLE house ADD COLUMN IF NOT EXISTS floor       varchar(50) NOT NULL DEFAULT '';   -- 楼层
ALTER TABLE house ADD COLUMN IF NOT EXISTS innerarea   numeric(10,2) NOT NULL DEFAULT 0;
ALTER TABLE house ADD COLUMN IF NOT EXISTS renttotal   numeric(12,2) NOT NULL DEFAULT 0;
ALTER TABLE house ADD COLUMN IF NOT EXISTS zhuangxiu   varchar(20) NOT NULL DEFAULT '';  -- 装修
ALTER TABLE house ADD COLUMN IF NOT EXISTS tezheng     varchar(200) NOT NULL DEFAULT ''; -- 特征
ALTER TABLE house ADD COLUMN IF NOT EXISTS chaoxiang   varchar(20) NOT NULL DEFAULT '';  -- 朝向
ALTER TABLE house ADD COLUMN IF NOT EXISTS biaoqian    varchar(200) NOT NULL DEFAULT ''; -- 标签，逗号分隔
ALTER TABLE house ADD COLUMN IF NOT EXISTS keydeptid   int NOT NULL DEFAULT 0;           -- 钥匙所在部门，0 无钥匙
ALTER TABLE house ADD COLUMN IF NOT EXISTS yzname      varchar(50) NOT NULL DEFAULT '';
ALTER TABLE house ADD COLUMN IF NOT EXISTS yzphone     varchar(20) NOT NULL DEFAULT '';
ALTER TABLE house ADD COLUMN IF NOT EXISTS rentyj      varchar(50) NOT NULL DEFAULT '';  -- 押金
ALTER TABLE house ADD COLUMN IF NOT EXISTS rentzdzq    varchar(50) NOT NULL DEFAULT '';  -- 最短租期
ALTER TABLE house ADD COLUMN IF NOT EXISTS housejd     varchar(50) NOT NULL DEFAULT '';  -- 房屋阶段
ALTER TABLE house ADD COLUMN IF NOT EXISTS rentpaytype varchar(50) NOT NULL DEFAULT '';  -- 付款方式
ALTER TABLE house ADD COLUMN IF NOT EXISTS picmore     varchar(20) NOT NULL DEFAULT '';  -- 第 n 位非 0 即有第 n 张图
ALTER TABLE house ADD COLUMN IF NOT EXISTS fengpan     int NOT NULL DEFAULT 0;           -- 封盘

-- 客源详情与新增客源用到的字段
ALTER TABLE customer ADD COLUMN IF NOT EXISTS firstname varchar(50) NOT NULL DEFAULT '';
ALTER TABLE customer ADD COLUMN IF NOT EXISTS lastname  varchar(50) NOT NULL DEFAULT '';
ALTER TABLE customer ADD COLUMN IF NOT EXISTS cclass    varchar(20) NOT NULL DEFAULT '';  -- 二手房、新房……
ALTER TABLE customer ADD COLUMN IF NOT EXISTS source    varchar(20) NOT NULL DEFAULT '';  -- 开发……
ALTER TABLE customer ADD COLUMN IF NOT EXISTS isnewinto int NOT NULL DEFAULT 0;
ALTER TABLE customer ADD COLUMN IF NOT EXISTS fangflat  varchar(50) NOT NULL DEFAULT '';
ALTER TABLE customer ADD COLUMN IF NOT EXISTS custz     varchar(200) NOT NULL DEFAULT ''; -- 特征
ALTER TABLE customer ADD COLUMN IF NOT EXISTS xqtype    varchar(50) NOT NULL DEFAULT '';  -- 需求类型
ALTER TABLE customer ADD COLUMN IF NOT EXISTS xqarea    varchar(100) NOT NULL DEFAULT ''; -- 需求区域
ALTER TABLE customer ADD COLUMN IF NOT EXISTS housezx   varchar(20) NOT NULL DEFAULT '';
ALTER TABLE customer ADD COLUMN IF NOT EXISTS age       int NOT NULL DEFAULT 0;
ALTER TABLE customer ADD COLUMN IF NOT EXISTS sex       varchar(10) NOT NULL DEFAULT '';
ALTER TABLE customer ADD COLUMN IF NOT EXISTS jobs      varchar(50) NOT NULL DEFAULT '';
ALTER TABLE customer ADD COLUMN IF NOT EXISTS lcname    varchar(50) NOT NULL DEFAULT '';  -- 楼层要求

-- 跟进：预约带看
ALTER TABLE genjin ADD COLUMN IF NOT EXISTS isyy     int NOT NULL DEFAULT 0;              -- 预约带看

-- 跟进任务：创建人
ALTER TABLE genjinrenwu ADD COLUMN IF NOT EXISTS creater    varchar(50) NOT NULL DEFAULT '';
ALTER TABLE genjinrenwu ADD COLUMN IF NOT EXISTS createtime timestamp NOT NULL DEFAULT now();

-- 收藏的房源
CREATE TABLE shoucang (
    emplid   int NOT NULL,
    houseid  int NOT NULL,
    dealtype varchar(10) NOT NULL DEFAULT 'sale',
    addtime  timestamp NOT NULL DEFAULT now(),
    PRIMARY KEY (emplid, houseid)
);

-- 房源关联的客源
CREATE TABLE housecustomer (
    houseid  int NOT NULL,
    custid   int NOT NULL,
    dealtype varchar(10) NOT NULL DEFAULT 'sale',
    emplid   int NOT NULL,
    addtime  timestamp NOT NULL DEFAULT now(),
    PRIMARY KEY (houseid, custid)
);

-- 查看业主、客户电话的日志：kind 0 客源，1 房源
CREATE TABLE seephonelog (
    id      serial PRIMARY KEY,
    emplid  int NOT NULL,
    deptid  int NOT NULL DEFAULT 0,
    kind    int NOT NULL,
    objid   int NOT NULL,
    addtime timestamp NOT NULL DEFAULT now()
);

-- 首勘
CREATE TABLE shoukan (
    houseid int PRIMARY KEY,
    emplid  int NOT NULL,
    addtime timestamp NOT NULL DEFAULT now()
);

-- 公司登记的姓氏
CREATE TABLE xingshi (
    name varchar(10) PRIMARY KEY
);

-- 参数（表在 04_mine.sql）：kind 分组，pname/pvalue（工作总结、新增客源、公司参数……）
INSERT INTO companyinfo (name, value) VALUES ('首勘认证', '1'), ('隐号启用', '0'), ('每日查看电话上限', '30'), ('业主每日通话人数', '5')
    ON CONFLICT (name) DO NOTHING;
INSERT INTO parameter (kind, pname, pvalue) VALUES ('公司参数', '首勘倒计时', '24'), ('新增客源', '客户来源', '开发'), ('新增客源', '客户类别', '二手房');
INSERT INTO xingshi (name) VALUES ('王'), ('张'), ('李'), ('赵');
UPDATE house SET houseno = 'FY0001', address = '示例花园1栋101', floor = '10/18', yzname = '周业主', yzphone = '13900000001', picmore = '110' WHERE houseid = 1;
