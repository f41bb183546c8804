-- 按揭（Ajqz）与默盘（Mopan）

-- 楼盘类型（house 住宅 / business 商业 / esf 二手）；房源的栋座、单元、房号
ALTER TABLE build ADD COLUMN IF NOT EXISTS buildkind varchar(20) NOT NULL DEFAULT 'house';
ALTER TABLE house ADD COLUMN IF NOT EXISTS dz varchar(20) NOT NULL DEFAULT '';
ALTER TABLE house ADD COLUMN IF NOT EXISTS dy varchar(20) NOT NULL DEFAULT '';
ALTER TABLE house ADD COLUMN IF NOT EXISTS fh varchar(20) NOT NULL DEFAULT '';

-- 评估申报价
CREATE TABLE pgsbprice (
    id        serial PRIMARY KEY,
    emplid    int NOT NULL,
    emplname  varchar(50) NOT NULL DEFAULT '',
    buildid   int NOT NULL DEFAULT 0,
    loupan    varchar(100) NOT NULL DEFAULT '',
    mianji    numeric(10,2),
    danjia    numeric(12,2),
    leixing   varchar(50) NOT NULL DEFAULT '',
    zhuangxiu varchar(50) NOT NULL DEFAULT '',
    dianti    varchar(20) NOT NULL DEFAULT '',
    tezheng   varchar(200) NOT NULL DEFAULT '',
    teshu     varchar(20) NOT NULL DEFAULT '0',
    pggs      varchar(100) NOT NULL DEFAULT '',
    addtime   timestamp NOT NULL DEFAULT now()
);

-- 按揭信息
CREATE TABLE ajxx (
    ajid serial PRIMARY KEY,
    ajbh varchar(30) NOT NULL,
    emplid int NOT NULL,
    emplname varchar(50) NOT NULL DEFAULT '',
    deptid int NOT NULL DEFAULT 0,
    mfmc varchar(50), jine varchar(50), skr varchar(50), mfdh varchar(50), mfsfz varchar(50),
    dyrmc varchar(50), jkrmc varchar(50), dyrdh varchar(50), dyrsfz varchar(50),
    pggsid varchar(50), pggs varchar(100), ajyh varchar(100), skzh varchar(100), ajcb varchar(50),
    pgf varchar(50), hkfs varchar(50), dkll varchar(50), ghj varchar(50), dkje varchar(50),
    dknx varchar(50), sfdz varchar(50), zlqf varchar(50), qzlmx varchar(200), wydz varchar(200),
    lm varchar(100), qjlb varchar(50), bz varchar(500), signingdate varchar(50),
    transfervoucher varchar(100), whetherstaircase varchar(20), whethermonomer varchar(20),
    whetherfield varchar(20), highassessmentfee varchar(50), transferfee varchar(50),
    channelfee varchar(50), buildingname varchar(100), outmmedium varchar(100),
    mortgageservicecharge varchar(50),
    zt varchar(50) NOT NULL DEFAULT '',     -- 按揭状态
    ztrq timestamp,                         -- 状态日期
    createtime timestamp NOT NULL DEFAULT now()
);

-- 按揭修改记录：修改前后的整行
CREATE TABLE ajxx_log (
    id       serial PRIMARY KEY,
    ajid     int NOT NULL,
    ajbh     varchar(30) NOT NULL,
    emplid   int NOT NULL,
    emplname varchar(50) NOT NULL DEFAULT '',
    olddata  jsonb NOT NULL,
    newdata  jsonb NOT NULL,
    addtime  timestamp NOT NULL DEFAULT now()
);

-- 按揭状态变更（历史跟进）
CREATE TABLE ajztgx (
    id       serial PRIMARY KEY,
    ajid     int NOT NULL,
    zt       varchar(50) NOT NULL,
    ztrq     timestamp,
    bz       varchar(500) NOT NULL DEFAULT '',
    emplid   int NOT NULL,
    emplname varchar(50) NOT NULL DEFAULT '',
    addtime  timestamp NOT NULL DEFAULT now()
);

-- 银行与评估公司
CREATE TABLE ajcomp (
    id       serial PRIMARY KEY,
    comptype varchar(20) NOT NULL,   -- 银行 / 评估公司
    compname varchar(100) NOT NULL
);

-- 签约页面的类别
CREATE TABLE ajsigncategory (
    id   serial PRIMARY KEY,
    kind varchar(50) NOT NULL,
    name varchar(100) NOT NULL
);

-- 按揭提醒：所属按揭与提醒类型（1 状态变更）
ALTER TABLE ajtx ADD COLUMN IF NOT EXISTS ajid int NOT NULL DEFAULT 0;
ALTER TABLE ajtx ADD COLUMN IF NOT EXISTS infotype int NOT NULL DEFAULT 0;

-- 默盘：发起人可发起默盘
ALTER TABLE mp_quanxian ADD COLUMN IF NOT EXISTS faqi int NOT NULL DEFAULT 0;

-- 一轮默盘
CREATE TABLE mp (
    mpid    serial PRIMARY KEY,
    emplid  int NOT NULL,                -- 发起人
    mpcount int NOT NULL DEFAULT 0,      -- 每人数量，0 不限
    mptime  timestamp,                   -- 截止时间，空为永不过期
    isclose int NOT NULL DEFAULT 0,
    addtime timestamp NOT NULL DEFAULT now()
);
CREATE TABLE mp_cy (
    mpid   int NOT NULL,
    emplid int NOT NULL,
    PRIMARY KEY (mpid, emplid)
);
-- 默盘记录：员工默写的房源，iszq 与房源相符（面积、价格）
CREATE TABLE mp_jilu (
    jiluid  serial PRIMARY KEY,
    mpid    int NOT NULL,
    emplid  int NOT NULL,
    buildid int NOT NULL,
    houseid int NOT NULL,
    hx varchar(50), dz varchar(20), dy varchar(20), fh varchar(20),
    jm varchar(20), tn varchar(20), bj varchar(20), dijia varchar(20),
    iszq    int NOT NULL DEFAULT 0,
    addtime timestamp NOT NULL DEFAULT now()
);

UPDATE house SET dz = '1栋', dy = '1单元', fh = '101' WHERE houseid = 1;
INSERT INTO ajcomp (comptype, compname) VALUES ('银行', '建设银行'), ('银行', '工商银行'), ('评估公司', '示例评估');
INSERT INTO ajsigncategory (kind, name) VALUES ('还款方式', '等额本息'), ('还款方式', '等额本金'), ('权籍类别', '商品房');
INSERT INTO mp_quanxian (emplid, xianshi, faqi) VALUES (2, 1, 1) ON CONFLICT (emplid) DO UPDATE SET faqi = 1;
