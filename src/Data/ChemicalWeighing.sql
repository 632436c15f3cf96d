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

-- 生产计划（plan）
create table Base_PlanInfo (
    plan_Id varchar(20) not null primary key,
    recipe_Id varchar(50) null,
    recipe_Name nvarchar(100) null,
    plan_Amount int null,
    real_Amount int null,
    car_Amount int null,
    grid_Amount int null,
    line_Amount int null,
    plan_State int null,
    plan_Team varchar(10) null,
    plan_order int null,
    run_Type int null,
    plan_beginTime varchar(19) null,
    plan_endTime varchar(19) null,
    create_time datetime null,
    update_Time datetime null
);

create table Pmt_Shiftime (
    Shift_id int not null primary key,
    Shift_name nvarchar(50) null,
    Shift_st varchar(20) null,
    Shift_et varchar(20) null,
    Shift_class int null
);
insert into Pmt_Shiftime (Shift_id, Shift_name, Shift_st, Shift_et, Shift_class) values (1, '早班', '08:00:00', '16:00:00', 1);
insert into Pmt_Shiftime (Shift_id, Shift_name, Shift_st, Shift_et, Shift_class) values (2, '中班', '16:00:00', '00:00:00', 2);
insert into Pmt_Shiftime (Shift_id, Shift_name, Shift_st, Shift_et, Shift_class) values (3, '夜班', '00:00:00', '08:00:00', 3);

create table Base_CratParamInfo (
    uid nvarchar(50) null,
    param_Id nvarchar(50) not null primary key,
    param_Name nvarchar(50) not null
);
insert into Base_CratParamInfo (uid, param_Id, param_Name) values ('1', '01', '混料速度1');
insert into Base_CratParamInfo (uid, param_Id, param_Name) values ('2', '02', '混料速度2');
insert into Base_CratParamInfo (uid, param_Id, param_Name) values ('3', '03', '混料速度3');
insert into Base_CratParamInfo (uid, param_Id, param_Name) values ('4', '04', '进料时间');
insert into Base_CratParamInfo (uid, param_Id, param_Name) values ('5', '05', '混料时间');
insert into Base_CratParamInfo (uid, param_Id, param_Name) values ('6', '06', '罐A加料误差');
insert into Base_CratParamInfo (uid, param_Id, param_Name) values ('7', '07', '罐B加料误差');
insert into Base_CratParamInfo (uid, param_Id, param_Name) values ('8', '08', '树脂加料误差');
insert into Base_CratParamInfo (uid, param_Id, param_Name) values ('9', '09', 'VCC加料误差');
insert into Base_CratParamInfo (uid, param_Id, param_Name) values ('10', '10', 'GFA加料误差');

-- 配方（配方类别、配方、配方物料、配方工艺参数）
-- 配方类别（recipetype_Id 由数据库生成；SQL Server 上为 identity）
create table Base_RecipeType (
    recipetype_Id integer primary key,
    recipetype_Name nvarchar(50) not null,
    remark nvarchar(200) null,
    record_Time datetime null default current_timestamp
);

-- 配方（recipe_Type 为配方类别名称）
create table Base_RecipeInfo (
    recipe_Id nvarchar(50) not null primary key,
    recipe_Name nvarchar(100) not null,
    recipe_Type nvarchar(50) null,
    recipe_Weight decimal(18,3) not null default 0,
    recipe_State int not null default 1,
    edit_User nvarchar(50) null,
    edit_Time datetime null,
    remark nvarchar(200) null
);

-- 配方物料（material_Nme 即物料名称）
create table Base_RecipeMaterial (
    recipe_Id nvarchar(50) not null,
    material_Id nvarchar(50) not null,
    material_Nme nvarchar(100) not null,
    material_Weight decimal(18,3) not null default 0,
    put_Time int not null default 0,
    edit_User nvarchar(50) null,
    edit_Time datetime null default current_timestamp
);

-- 配方工艺参数（列的次序为设置工艺参数窗体所读）
create table Base_RecipeCratParam (
    param_Id nvarchar(50) not null primary key,
    param_Name nvarchar(50) not null,
    recipe_Id nvarchar(50) not null,
    material_Id nvarchar(50) null,
    param_Value nvarchar(50) null,
    edit_User nvarchar(50) null,
    edit_Time datetime null default current_timestamp
);
