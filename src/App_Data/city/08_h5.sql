-- H5 页面：海报、帮助与注册、资讯、委托、学院、一体机评分

-- 海报模板与生成记录
CREATE TABLE hb_template (
    mbid   serial PRIMARY KEY,
    mbname varchar(50) NOT NULL,
    mbimg  varchar(300) NOT NULL DEFAULT '',
    sort   int NOT NULL DEFAULT 0
);
CREATE TABLE hb_poster (
    id      serial PRIMARY KEY,
    mbid    int NOT NULL,
    houseid int NOT NULL,
    emplid  int NOT NULL,
    addtime timestamp NOT NULL DEFAULT now()
);

-- 帮助：忘记密码核对身份证；注册（员工代码、名称、测量或工厂）
ALTER TABLE employee ADD COLUMN IF NOT EXISTS idcard varchar(20) NOT NULL DEFAULT '';
CREATE TABLE erpreg (
    emplacco varchar(50) PRIMARY KEY,
    emplname varchar(50) NOT NULL,
    xz       varchar(20) NOT NULL DEFAULT '',
    addtime  timestamp NOT NULL DEFAULT now()
);

-- H5 资讯
CREATE TABLE news (
    id      serial PRIMARY KEY,
    type    varchar(20) NOT NULL DEFAULT '',
    title   varchar(200) NOT NULL,
    content text NOT NULL DEFAULT '',
    url     varchar(300) NOT NULL DEFAULT '',
    addtime timestamp NOT NULL DEFAULT now()
);

-- 委托：房源、类型；验证码
ALTER TABLE entrust ADD COLUMN IF NOT EXISTS houseid int NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS type varchar(20) NOT NULL DEFAULT '';
CREATE TABLE smsyzm (
    phone     varchar(20) NOT NULL,
    type      varchar(10) NOT NULL,
    yzm       varchar(10) NOT NULL,
    logintime timestamp NOT NULL    -- 过期时间
);

-- 学院：分类、课程（附件 | 分隔）、课后小测、学习进度、试卷与试题、成绩、学习时长、培训与评价
CREATE TABLE lcxy_category (
    id       serial PRIMARY KEY,
    parentid int NOT NULL DEFAULT 0,
    title    varchar(100) NOT NULL,
    sort     int NOT NULL DEFAULT 0
);
CREATE TABLE lcxy_topic (
    id          serial PRIMARY KEY,
    categoryid  int NOT NULL,
    title       varchar(200) NOT NULL,
    text        text NOT NULL DEFAULT '',
    content     varchar(1000) NOT NULL DEFAULT '',
    contenttype varchar(200) NOT NULL DEFAULT '',
    sort        int NOT NULL DEFAULT 0
);
CREATE TABLE lcxy_test (
    id       serial PRIMARY KEY,
    topicid  int NOT NULL,
    question varchar(500) NOT NULL,
    options  varchar(500) NOT NULL DEFAULT '',
    answer   varchar(20) NOT NULL DEFAULT ''
);
CREATE TABLE lcxy_schedule (
    emplid     int NOT NULL,
    deptid     int NOT NULL DEFAULT 0,
    categoryid int NOT NULL,
    topicid    int NOT NULL,
    addtime    timestamp NOT NULL DEFAULT now(),
    PRIMARY KEY (emplid, topicid)
);
CREATE TABLE lcxy_exambag (
    id         serial PRIMARY KEY,
    categoryid int NOT NULL,
    title      varchar(200) NOT NULL
);
CREATE TABLE lcxy_exam (
    id       serial PRIMARY KEY,
    bagid    int NOT NULL,
    question varchar(500) NOT NULL,
    options  varchar(500) NOT NULL DEFAULT '',
    answer   varchar(20) NOT NULL DEFAULT '',
    score    int NOT NULL DEFAULT 0
);
CREATE TABLE lcxy_examresult (
    id         serial PRIMARY KEY,
    emplid     int NOT NULL,
    deptid     int NOT NULL DEFAULT 0,
    categoryid int NOT NULL,
    bagid      int NOT NULL,
    bagtitle   varchar(200) NOT NULL DEFAULT '',
    score      int NOT NULL DEFAULT 0,
    content    varchar(2000) NOT NULL DEFAULT '',   -- 答卷：题号:答案|题号:答案
    addtime    timestamp NOT NULL DEFAULT now()
);
CREATE TABLE lcxy_studytime (
    id      serial PRIMARY KEY,
    emplid  int NOT NULL,
    deptid  int NOT NULL DEFAULT 0,
    minutes int NOT NULL,
    addtime timestamp NOT NULL DEFAULT now()
);
CREATE TABLE lcxy_pxplan (
    id       serial PRIMARY KEY,
    title    varchar(200) NOT NULL,
    teacher  varchar(50) NOT NULL DEFAULT '',
    plandate timestamp NOT NULL DEFAULT now()
);
CREATE TABLE lcxy_pxpj (
    id        serial PRIMARY KEY,
    pxplanid  int NOT NULL,
    emplid    int NOT NULL,
    fenshu    int NOT NULL DEFAULT 0,
    t1 varchar(200) NOT NULL DEFAULT '', t2 varchar(200) NOT NULL DEFAULT '', t3 varchar(200) NOT NULL DEFAULT '',
    t4 varchar(200) NOT NULL DEFAULT '', t5 varchar(200) NOT NULL DEFAULT '',
    n1 int NOT NULL DEFAULT 0, n2 int NOT NULL DEFAULT 0, n3 int NOT NULL DEFAULT 0, n4 int NOT NULL DEFAULT 0, n5 int NOT NULL DEFAULT 0,
    opinions  varchar(1000) NOT NULL DEFAULT '',
    addtime   timestamp NOT NULL DEFAULT now()
);

-- 一体机评分
CREATE TABLE aio_score (
    id      serial PRIMARY KEY,
    emplid  int NOT NULL,
    score   int NOT NULL,
    addtime timestamp NOT NULL DEFAULT now()
);
CREATE TABLE aio_housescore (
    id      serial PRIMARY KEY,
    emplid  int NOT NULL,
    score   int NOT NULL,
    memo    varchar(500) NOT NULL DEFAULT '',
    addtime timestamp NOT NULL DEFAULT now()
);

INSERT INTO hb_template (mbname, mbimg, sort) VALUES ('简约', '/img/hb/1.jpg', 1), ('温馨', '/img/hb/2.jpg', 2);
INSERT INTO news (type, title, content) VALUES ('1', '示例资讯', '资讯正文');
-- 学院：一个大类，下设一门两节课（第二节带小测）和一张试卷
INSERT INTO lcxy_category (parentid, title, sort) VALUES (0, '新人入门', 1), (1, '房源基础', 1);
INSERT INTO lcxy_topic (categoryid, title, text, content, contenttype, sort)
VALUES (2, '认识房源', '房源是……', '/lcxy/1.jpg', 'img', 1), (2, '房源录入', '录入房源……', '', '', 2);
INSERT INTO lcxy_test (topicid, question, options, answer) VALUES (2, '录入房源要填楼盘吗', '要|不要', '要');
INSERT INTO lcxy_exambag (categoryid, title) VALUES (2, '房源基础考试');
INSERT INTO lcxy_exam (bagid, question, options, answer, score) VALUES (1, '三室两厅是几室', '2|3', '3', 60), (1, '房源归属谁', '经纪人|客户', '经纪人', 40);
INSERT INTO lcxy_pxplan (title, teacher) VALUES ('新人培训', '王老师');
