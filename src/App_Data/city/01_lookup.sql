-- 区域、地铁、常用楼盘、通知类别（部门、员工、通知用核心表）

-- 板块与其下的商圈
CREATE TABLE area (
    areaid   serial PRIMARY KEY,
    areaname varchar(50) NOT NULL,
    sort     int NOT NULL DEFAULT 0
);
CREATE TABLE district (
    districtid   serial PRIMARY KEY,
    districtname varchar(50) NOT NULL,
    areaid       int NOT NULL,
    sort         int NOT NULL DEFAULT 0
);

-- 地铁线路与站点
CREATE TABLE metro (
    id       serial PRIMARY KEY,
    linename varchar(50) NOT NULL,
    stoname  varchar(50) NOT NULL,
    sort     int NOT NULL DEFAULT 0
);

-- 楼盘所在商圈
ALTER TABLE build ADD COLUMN IF NOT EXISTS districtid int NOT NULL DEFAULT 0;

-- 常用楼盘：楼盘下的栋座、单元、房号
CREATE TABLE glnewhouse (
    id      serial PRIMARY KEY,
    buildid int NOT NULL,
    dzname  varchar(50) NOT NULL DEFAULT '',
    dyname  varchar(50) NOT NULL DEFAULT '',
    fhname  varchar(50) NOT NULL DEFAULT ''
);

-- 通知类别
ALTER TABLE notice ADD COLUMN IF NOT EXISTS category varchar(50) NOT NULL DEFAULT '';

INSERT INTO area (areaname) VALUES ('城东'), ('城西');
INSERT INTO district (districtname, areaid) VALUES ('东站', 1), ('火车站', 1), ('西湖', 2);
INSERT INTO metro (linename, stoname) VALUES ('1号线', '东站'), ('1号线', '火车站'), ('2号线', '西湖');
UPDATE build SET districtid = 1 WHERE buildid = 1;
INSERT INTO glnewhouse (buildid, dzname, dyname, fhname) VALUES (1, '1幢', '1单元', '101');
