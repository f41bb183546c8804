-- 双拨（号盾）、预约管理、房源视频

-- 任务类型（新房报备也用）
CREATE TABLE tasktype (
    taskid   int PRIMARY KEY,
    taskname varchar(50) NOT NULL UNIQUE,
    taskftp  varchar(50) NOT NULL DEFAULT ''    -- 附件目录
);

-- 审批消息：某任务（taskid）的某单（workid）由 emplid 提交、sprid 审批
CREATE TABLE proce_news (
    id         serial PRIMARY KEY,
    taskid     int NOT NULL,
    workid     int NOT NULL,
    emplid     int NOT NULL,
    sprid      int NOT NULL DEFAULT 0,
    youxian    int NOT NULL DEFAULT 0,          -- 优先单：不必回访
    createtime timestamp NOT NULL DEFAULT now()
);

-- 员工绑定的虚拟号码
CREATE TABLE virtualphone (
    emplid          int PRIMARY KEY,
    calling_display varchar(20) NOT NULL,
    subid           varchar(50) NOT NULL
);

-- 双拨通话记录；talk_time 为通话秒数
CREATE TABLE talk_detail (
    id              serial PRIMARY KEY,
    callid          varchar(64) NOT NULL,
    called_num      varchar(20) NOT NULL,
    calling_display varchar(20) NOT NULL DEFAULT '',
    calling_num     varchar(20) NOT NULL DEFAULT '',
    createtime      timestamp,
    taskid          int NOT NULL DEFAULT 0,
    workid          int NOT NULL DEFAULT 0,
    emplid          int NOT NULL,
    emplname        varchar(50) NOT NULL DEFAULT '',
    deptid          int NOT NULL DEFAULT 0,
    talk_time       int NOT NULL DEFAULT 0,
    addtime         timestamp NOT NULL DEFAULT now()
);

ALTER TABLE house ADD COLUMN IF NOT EXISTS ownertel1 varchar(20) NOT NULL DEFAULT '';
ALTER TABLE house ADD COLUMN IF NOT EXISTS ownertel2 varchar(20) NOT NULL DEFAULT '';
ALTER TABLE house ADD COLUMN IF NOT EXISTS videoid varchar(64) NOT NULL DEFAULT '';
ALTER TABLE customer ADD COLUMN IF NOT EXISTS phone2 varchar(20) NOT NULL DEFAULT '';
ALTER TABLE protocol ADD COLUMN IF NOT EXISTS custid int NOT NULL DEFAULT 0;

-- 预约：kind 1 预约看房，2 预约转带看，3 大客户报备；sprid 审核人
-- 预约（kind：1 预约看房，2 预约转带看，3 大客户报备）
CREATE TABLE yuyue (
    yyid           serial PRIMARY KEY,
    kind           int NOT NULL DEFAULT 1,
    emplid         int NOT NULL,
    custid         int NOT NULL DEFAULT 0,
    houseid        int NOT NULL DEFAULT 0,
    houseno        varchar(50) NOT NULL DEFAULT '',
    houseinfo      varchar(500) NOT NULL DEFAULT '',
    bookmoney      varchar(20),
    type           varchar(20) NOT NULL DEFAULT '',
    memo           varchar(500) NOT NULL DEFAULT '',
    orderdate      date NOT NULL DEFAULT current_date,
    ordertimestart varchar(10) NOT NULL DEFAULT '',
    ordertimeend   varchar(10) NOT NULL DEFAULT '',
    statu          varchar(20) NOT NULL DEFAULT '未处理',   -- 未处理 已审核 已驳回
    shixian        varchar(20) NOT NULL DEFAULT '',         -- 已实现 未实现
    sprid          int NOT NULL DEFAULT 0,                  -- 审批人
    auditmemo      varchar(500) NOT NULL DEFAULT '',
    audittel       varchar(50) NOT NULL DEFAULT '',
    zushou         varchar(20) NOT NULL DEFAULT '',
    addemplid      int NOT NULL DEFAULT 0,
    addtime        timestamp NOT NULL DEFAULT now()
);

INSERT INTO tasktype (taskid, taskname, taskftp) VALUES (10, '客源销售', 'kyxs'), (11, '房源探索', 'fyts'), (18, '新增房源', 'xzfy'), (25, '新增客源', 'xzky');
INSERT INTO companyinfo (name, value) VALUES ('3个100%启用', '1');
INSERT INTO virtualphone (emplid, calling_display, subid) VALUES (1, '02160000001', 'sub-0001');
UPDATE house SET ownertel1 = '13900000001' WHERE houseid = 1;
