-- 券证、合同、巡店、跟进任务（预约表在 03_calls_books_videos.sql）
CREATE TABLE quanzheng (
    id             serial PRIMARY KEY,
    emplid         int NOT NULL,
    emplname       varchar(50) NOT NULL DEFAULT '',
    chaozuoxiangmu varchar(100) NOT NULL DEFAULT '',
    buy            varchar(100) NOT NULL DEFAULT '',
    sell           varchar(100) NOT NULL DEFAULT '',
    wydz           varchar(200) NOT NULL DEFAULT '',
    addtime        timestamp NOT NULL DEFAULT now()
);

CREATE TABLE contract (
    id         serial PRIMARY KEY,
    contractno varchar(50) NOT NULL,
    address    varchar(200) NOT NULL DEFAULT '',
    buyer      varchar(50) NOT NULL DEFAULT '',
    seller     varchar(50) NOT NULL DEFAULT '',
    signdate   timestamp NOT NULL DEFAULT now()
);

CREATE TABLE xundian (
    id       serial PRIMARY KEY,
    emplid   int NOT NULL,
    emplname varchar(50) NOT NULL DEFAULT '',
    mdid     int NOT NULL,
    mdname   varchar(100) NOT NULL DEFAULT '',
    more     varchar(1000) NOT NULL DEFAULT '',
    jingdu   varchar(30) NOT NULL DEFAULT '',
    weidu    varchar(30) NOT NULL DEFAULT '',
    dizhi    varchar(200) NOT NULL DEFAULT '',
    addtime  timestamp NOT NULL DEFAULT now()
);

-- gjkind：1 房源，2 客源；rwmode：1 电话，2 实地
CREATE TABLE genjinrenwu (
    id       serial PRIMARY KEY,
    emplid   int NOT NULL,
    objid    int NOT NULL,
    gjkind   int NOT NULL,
    rwmode   int NOT NULL DEFAULT 1,
    content  varchar(500) NOT NULL DEFAULT '',
    isfinish int NOT NULL DEFAULT 0,
    endtime  timestamp NOT NULL DEFAULT now() + interval '3 days'
);

ALTER TABLE department ADD COLUMN IF NOT EXISTS dizhi varchar(200) NOT NULL DEFAULT '';
ALTER TABLE house ADD COLUMN IF NOT EXISTS dealtype varchar(20) NOT NULL DEFAULT '出售';
ALTER TABLE house ADD COLUMN IF NOT EXISTS houseuse varchar(20) NOT NULL DEFAULT '住宅';

INSERT INTO contract (contractno, address, buyer, seller) VALUES ('HT0001', '示例花园1栋101', '赵买', '钱卖'), ('HT0002', '示例花园2栋202', '孙买', '李卖');
