-- 主库：城市列表（每个城市一个库）
CREATE TABLE syslogin (
    id       serial PRIMARY KEY,
    cityname varchar(50) NOT NULL,
    dbname   varchar(50) NOT NULL UNIQUE,
    url      varchar(200) NOT NULL DEFAULT '',
    sort     int NOT NULL DEFAULT 0
);
INSERT INTO syslogin (cityname, dbname, sort) VALUES ('总部', 'remy', 1), ('成都', 'cdremy', 2);

-- 考试通过记录（各城市共用）
CREATE TABLE exampass (
    emplacco varchar(50) NOT NULL,
    emplname varchar(50) NOT NULL,
    passtime timestamp NOT NULL DEFAULT now()
);
