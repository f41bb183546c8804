-- 客源与聚焦房源
-- 客户：生日、私客/公客、需求
ALTER TABLE customer ADD COLUMN IF NOT EXISTS birth date;
ALTER TABLE customer ADD COLUMN IF NOT EXISTS custtype varchar(20) NOT NULL DEFAULT '私客';
ALTER TABLE customer ADD COLUMN IF NOT EXISTS dealtype varchar(20) NOT NULL DEFAULT '求购';
ALTER TABLE customer ADD COLUMN IF NOT EXISTS fang int NOT NULL DEFAULT 0;
ALTER TABLE customer ADD COLUMN IF NOT EXISTS price numeric(12,2) NOT NULL DEFAULT 0;
ALTER TABLE customer ADD COLUMN IF NOT EXISTS area numeric(10,2) NOT NULL DEFAULT 0;
ALTER TABLE customer ADD COLUMN IF NOT EXISTS floor int NOT NULL DEFAULT 0;

-- 跟进：类型（gjid 113 误操作）、方式、带看房源（逗号分隔）、系统自动生成的记 1
ALTER TABLE genjin ADD COLUMN IF NOT EXISTS gjid int NOT NULL DEFAULT 0;
ALTER TABLE genjin ADD COLUMN IF NOT EXISTS gjtype varchar(50) NOT NULL DEFAULT '';
ALTER TABLE genjin ADD COLUMN IF NOT EXISTS mode varchar(20) NOT NULL DEFAULT '';
ALTER TABLE genjin ADD COLUMN IF NOT EXISTS houseids varchar(500) NOT NULL DEFAULT '';
ALTER TABLE genjin ADD COLUMN IF NOT EXISTS autoid int NOT NULL DEFAULT 0;

-- 客户与房源的关联（经纪人维护）
CREATE TABLE chr (
    chrid   serial PRIMARY KEY,
    custid  int NOT NULL,
    houseid int NOT NULL,
    emplid  int NOT NULL,
    kind    int NOT NULL DEFAULT 0,
    addtime timestamp NOT NULL DEFAULT now()
);

-- 客户表单的区域、板块，客源来源
CREATE TABLE customerarea (
    areaid   serial PRIMARY KEY,
    areaname varchar(50) NOT NULL,
    sort     int NOT NULL DEFAULT 0
);
CREATE TABLE customerdistrict (
    districtid   serial PRIMARY KEY,
    areaid       int NOT NULL,
    districtname varchar(50) NOT NULL
);
CREATE TABLE customersource (
    sourceid   serial PRIMARY KEY,
    sourcename varchar(50) NOT NULL
);

-- 聚焦：一次推送的全部房源（逗号分隔），各员工的查看
ALTER TABLE focus ADD COLUMN IF NOT EXISTS houseids varchar(500) NOT NULL DEFAULT '';
CREATE TABLE focuslook (
    focusid int NOT NULL,
    emplid  int NOT NULL,
    addtime timestamp NOT NULL DEFAULT now(),
    PRIMARY KEY (focusid, emplid)
);

INSERT INTO customerarea (areaname, sort) VALUES ('锦江区', 1), ('青羊区', 2);
INSERT INTO customerdistrict (areaid, districtname) VALUES (1, '春熙路'), (1, '东大街'), (2, '宽窄巷子');
INSERT INTO customersource (sourcename) VALUES ('门店接待'), ('网络'), ('老客户介绍');
-- 店经理李四可以推送聚焦房源
INSERT INTO focuspower (emplid, power) VALUES (2, 1) ON CONFLICT DO NOTHING;
