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

-- 配方（配方类别、配方、配方物料、配方工艺参数）
-- 配方类别（recipetype_Id 由数据库生成；SQL Server 上为 identity）
create table Base_RecipeType (
    recipetype_Id integer primary key,
    recipetype_Name nvarchar(50) not null,
    remark nvarchar(200) null,
    record_Time datetime null default current_timestamp
);
