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

-- 报警参数与报警记录
-- 报警参数（Alarm_ID 由数据库生成；SQL Server 需为 identity）
create table Pmt_Alarm (
    Alarm_ID integer primary key,
    Equip_Code varchar(50) null,
    Alarm_PLC nvarchar(50) null,
    Alarm_Block nvarchar(50) null,
    Alarm_Word int null,
    Alarm_Bit int null,
    Alarm_Cn_Info nvarchar(200) null,
    Alarm_Other_Info nvarchar(200) null,
    Plc_Type int null,
    Save_Flag char(1) null default '1'
);

-- 报警记录
create table LR_Alarmlog (
    Equip_Code varchar(50) null,
    Alarm_ID int null,
    Alarm_OccurTime datetime null,
    Alarm_ClearTime datetime null,
    Alarm_Status int null,
    Alarm_GUID varchar(36) null
);
