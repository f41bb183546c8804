-- 新房报备：报备（核心表 xf_baobei 扩列）、历史、认购/签约、附件、楼栋/房号、驻场、分销、置业顾问
ALTER TABLE xf_baobei
    ADD COLUMN IF NOT EXISTS buildid    int NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS buildname  varchar(100) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS cusname1   varchar(50) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS custel1    varchar(20) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS cusname2   varchar(50) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS custel2    varchar(20) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS cusname3   varchar(50) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS custel3    varchar(20) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS emplids    varchar(200) NOT NULL DEFAULT '',   -- 报备经纪人，逗号分隔
    ADD COLUMN IF NOT EXISTS emplnames  varchar(500) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS phone      varchar(20) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS deptid     int NOT NULL DEFAULT 0,
    ADD COLUMN IF NOT EXISTS deptname   varchar(100) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS zcid       int NOT NULL DEFAULT 0,             -- 驻场
    ADD COLUMN IF NOT EXISTS areaname   varchar(100) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS arrivetime varchar(50) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS wylx       varchar(50) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS carid      varchar(50) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS step       int NOT NULL DEFAULT 1,             -- StepName
    ADD COLUMN IF NOT EXISTS dktime     timestamp,                          -- 带看时间
    ADD COLUMN IF NOT EXISTS cardno     varchar(20) NOT NULL DEFAULT '';

ALTER TABLE build
    ADD COLUMN IF NOT EXISTS areaname     varchar(50) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS districtname varchar(50) NOT NULL DEFAULT '',
    ADD COLUMN IF NOT EXISTS isseeall     int NOT NULL DEFAULT 0;           -- 1 驻场可见完整号码

-- 报备历史（步骤、推送、修改）
CREATE TABLE xf_bblishi (
    id       serial PRIMARY KEY,
    bbid     int NOT NULL,
    step     int NOT NULL DEFAULT 0,
    content  varchar(500) NOT NULL DEFAULT '',
    pushmsg  varchar(500) NOT NULL DEFAULT '',
    dispute  varchar(500) NOT NULL DEFAULT '',
    addr     varchar(200) NOT NULL DEFAULT '',
    emplid   int NOT NULL DEFAULT 0,
    emplname varchar(50) NOT NULL DEFAULT '',
    addtime  timestamp NOT NULL DEFAULT now()
);

-- 认购与签约（一条报备一条认购，签约补签约金额与时间）
CREATE TABLE xf_rengou (
    id       serial PRIMARY KEY,
    bbid     int NOT NULL,
    rgje     varchar(20) NOT NULL DEFAULT '',
    qyje     varchar(20) NOT NULL DEFAULT '',
    dzid     int NOT NULL DEFAULT 0,
    dzname   varchar(50) NOT NULL DEFAULT '',
    dyname   varchar(50) NOT NULL DEFAULT '',
    fhid     int NOT NULL DEFAULT 0,
    fhname   varchar(50) NOT NULL DEFAULT '',
    zdyfh    varchar(50) NOT NULL DEFAULT '',
    rgxm     varchar(50) NOT NULL DEFAULT '',
    rgtel    varchar(20) NOT NULL DEFAULT '',
    rgidcard varchar(30) NOT NULL DEFAULT '',
    rgaddr   varchar(200) NOT NULL DEFAULT '',
    rgdate   varchar(20) NOT NULL DEFAULT '',
    area     varchar(20) NOT NULL DEFAULT '',
    remark   varchar(500) NOT NULL DEFAULT '',
    emplid   int NOT NULL DEFAULT 0,
    rgtime   timestamp NOT NULL DEFAULT now(),
    qytime   timestamp
);
-- 认购/签约的经办人及分成
CREATE TABLE xf_rengoujbr (
    id       serial PRIMARY KEY,
    bbid     int NOT NULL,
    emplid   int NOT NULL,
    emplname varchar(50) NOT NULL DEFAULT '',
    deptid   int NOT NULL DEFAULT 0,
    bili     varchar(20) NOT NULL DEFAULT ''
);

-- 任务类型（附件目录；按名称查找，11 为房源探索）
INSERT INTO tasktype (taskid, taskname, taskftp) VALUES
    (13, '报备新房认购', 'xfrg'), (12, '报备新房签约', 'xfqy'), (16, '报备新房送达', 'xfsd');

-- 报备附件（图片在 img/<taskftp>/<bbid>/<imgpath>.jpg）
CREATE TABLE xf_fj (
    id       serial PRIMARY KEY,
    bbid     int NOT NULL,
    taskid   int NOT NULL,
    taskname varchar(50) NOT NULL DEFAULT '',
    imgname  varchar(100) NOT NULL DEFAULT '',
    imgpath  varchar(50) NOT NULL,
    emplid   int NOT NULL DEFAULT 0,
    emplname varchar(50) NOT NULL DEFAULT '',
    addtime  timestamp NOT NULL DEFAULT now()
);

-- 楼栋与房号（单元为房号上的 dyname）
CREATE TABLE xf_dz (
    dzid    serial PRIMARY KEY,
    buildid int NOT NULL,
    dzname  varchar(50) NOT NULL
);
CREATE TABLE xf_fh (
    fhid    serial PRIMARY KEY,
    buildid int NOT NULL,
    dzid    int NOT NULL,
    dyname  varchar(50) NOT NULL,
    fhname  varchar(50) NOT NULL
);

-- 楼盘驻场；开发商置业顾问；二级分销公司
CREATE TABLE xf_zc (
    buildid int NOT NULL,
    emplid  int NOT NULL,
    PRIMARY KEY (buildid, emplid)
);
CREATE TABLE xf_zygw (
    id      serial PRIMARY KEY,
    buildid int NOT NULL,
    name    varchar(50) NOT NULL,
    phone   varchar(20) NOT NULL DEFAULT ''
);
CREATE TABLE xf_fx (
    id    serial PRIMARY KEY,
    gsmc  varchar(100) NOT NULL,
    lxr   varchar(50) NOT NULL DEFAULT '',
    phone varchar(20) NOT NULL DEFAULT ''
);

UPDATE build SET areaname = '城区', districtname = '中心' WHERE buildid = 1;
INSERT INTO employee (emplacco, emplname, pwd, deptid, dutyname, phone) VALUES
    ('100901', '王驻场', upper(md5('abc123')), 2, '驻场', '13800000901'),
    ('100902', '赵法务', upper(md5('abc123')), 1, '法务', '13800000902'),
    ('100903', '钱平台', upper(md5('abc123')), 1, '平台', '13800000903');
INSERT INTO xf_zc (buildid, emplid) SELECT 1, emplid FROM employee WHERE emplacco = '100901';
INSERT INTO xf_dz (buildid, dzname) VALUES (1, '1栋');
INSERT INTO xf_fh (buildid, dzid, dyname, fhname) VALUES (1, 1, '1单元', '101'), (1, 1, '1单元', '102'), (1, 1, '2单元', '201');
INSERT INTO xf_zygw (buildid, name, phone) VALUES (1, '孙顾问', '13900000001');
INSERT INTO xf_fx (gsmc, lxr, phone) VALUES ('示例分销公司', '周', '13900000002');
