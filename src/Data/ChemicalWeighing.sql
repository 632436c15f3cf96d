-- 化工称量 数据库结构（SQLite 与 SQL Server 都接受的 DDL）

-- 物料
create table Base_MaterialInfo (
    material_Id nvarchar(50) not null primary key,
    material_Name nvarchar(100) not null,
    remark nvarchar(200) null
);

-- 系统参数
create table SysKeyValue (
    ssKey nvarchar(100) not null primary key,
    ssValue nvarchar(500) null,
    ssRemark nvarchar(500) null
);

-- 系统日志
create table SysLog (
    GUID nvarchar(50) not null primary key,
    ShiftID int null,
    ShiftName nvarchar(50) null,
    ClassID int null,
    ClassName nvarchar(50) null,
    UserGUID nvarchar(50) null,
    UserName nvarchar(50) null,
    FormGUID nvarchar(100) null,
    FormText nvarchar(100) null,
    FunctionGUID nvarchar(100) null,
    FunctionText nvarchar(100) null,
    PerformResult nvarchar(200) null,
    WorkType nvarchar(100) null,
    OperDest nvarchar(200) null,
    Remark nvarchar(2000) null,
    RecordTime datetime null,
    IsUpFlag int null
);

-- 系统（操作日志、用户、班次）
-- 用户
create table Pst_user (
    UID int not null primary key,
    UName nvarchar(50) not null,
    UPwd nvarchar(50) null,
    URoleName nvarchar(50) null,
    URoleID int null
);

-- 班次（早、中、晚三班）
create table Pmt_Shiftime (
    Shift_id int not null primary key,
    Shift_name nvarchar(50) null,
    Shift_st varchar(8) null,
    Shift_et varchar(8) null,
    Shift_class int null
);
insert into Pmt_Shiftime (Shift_id, Shift_name, Shift_st, Shift_et) values (1, '早班', '08:00:00', '16:00:00');
insert into Pmt_Shiftime (Shift_id, Shift_name, Shift_st, Shift_et) values (2, '中班', '16:00:00', '23:59:59');
insert into Pmt_Shiftime (Shift_id, Shift_name, Shift_st, Shift_et) values (3, '晚班', '00:00:00', '08:00:00');
