-- 售后单、售后步骤与附件；服务（维修）单；房屋勘察

-- 售后单：经办人（shjbr）、按揭专员（ajzy）、按揭送件（ajsw）、权证专员（qzzy）、税务（sw），
-- 卖方（qfkh）、买方（kfkh）的手机与邮箱，各步骤记下的时间
CREATE TABLE aftersale (
    workid         serial PRIMARY KEY,
    contid         int NOT NULL DEFAULT 0,
    address        varchar(200) NOT NULL DEFAULT '',
    paymode        varchar(50) NOT NULL DEFAULT '',
    shjbrid        int NOT NULL DEFAULT 0,
    ajzyid         int NOT NULL DEFAULT 0,
    ajswid         int NOT NULL DEFAULT 0,
    qzzyid         int NOT NULL DEFAULT 0,
    swid           int NOT NULL DEFAULT 0,
    qfkhphone      varchar(20) NOT NULL DEFAULT '',
    kfkhphone      varchar(20) NOT NULL DEFAULT '',
    qfkhmail       varchar(100) NOT NULL DEFAULT '',
    kfkhmail       varchar(100) NOT NULL DEFAULT '',
    bankname       varchar(100) NOT NULL DEFAULT '',
    jstime         timestamp,
    finishtime     timestamp,
    datafinishtime timestamp,
    datastatu      varchar(20) NOT NULL DEFAULT '',
    zjfinishtime   timestamp,
    jjfinishtime   timestamp,
    bqtime         timestamp,
    zstime         timestamp,
    qdyhttime      timestamp,
    dyzljstime     timestamp,
    dyzlhyhtime    timestamp,
    fktime         timestamp,
    zxdydjtime     timestamp,
    swfktime       timestamp,
    swfkresult     varchar(20) NOT NULL DEFAULT '',
    qztime         timestamp,
    bldydjtime     timestamp,
    qdyzltime      timestamp,
    dyzljjtime     timestamp,
    addtime        timestamp NOT NULL DEFAULT now()
);

-- 售后步骤（A01…D03）：开始后未结束即进行中
CREATE TABLE aftersale_bz (
    id          serial PRIMARY KEY,
    workid      int NOT NULL,
    procecode   varchar(10) NOT NULL,
    procename   varchar(50) NOT NULL DEFAULT '',
    emplid      int NOT NULL DEFAULT 0,
    starttime   timestamp,
    endtime     timestamp,
    proceresult varchar(20) NOT NULL DEFAULT '',
    remark      varchar(500) NOT NULL DEFAULT ''
);

-- 售后附件（procecode：main 或步骤代码）
CREATE TABLE aftersale_fj (
    id        serial PRIMARY KEY,
    workid    int NOT NULL,
    procecode varchar(10) NOT NULL DEFAULT 'main',
    fjmc      varchar(200) NOT NULL DEFAULT '',
    xtwjm     varchar(200) NOT NULL DEFAULT ''
);

-- 服务（维修）单与处理过程
CREATE TABLE service (
    fuwuid  serial PRIMARY KEY,
    kind    int NOT NULL DEFAULT 1,
    emplid  int NOT NULL DEFAULT 0,
    deptid  int NOT NULL DEFAULT 0,
    address varchar(200) NOT NULL DEFAULT '',
    content varchar(1000) NOT NULL DEFAULT '',
    statu   varchar(20) NOT NULL DEFAULT '待处理',
    addtime timestamp NOT NULL DEFAULT now()
);
CREATE TABLE service_process (
    id      serial PRIMARY KEY,
    fuwuid  int NOT NULL,
    emplid  int NOT NULL DEFAULT 0,
    content varchar(1000) NOT NULL DEFAULT '',
    addtime timestamp NOT NULL DEFAULT now()
);

-- 房屋勘察：pictime 为照片保存时间，kctime 为提交勘察内容的时间（空为未提交）
CREATE TABLE housekc (
    kcid    serial PRIMARY KEY,
    houseid int NOT NULL,
    emplid  int NOT NULL,
    content varchar(1000) NOT NULL DEFAULT '',
    pictime timestamp NOT NULL DEFAULT now(),
    kctime  timestamp,
    addtime timestamp NOT NULL DEFAULT now()
);
