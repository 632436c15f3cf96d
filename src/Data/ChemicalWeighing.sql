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
insert into Pmt_Shiftime (Shift_id, Shift_name, Shift_st, Shift_et, Shift_class) values (1, '早', '08:00:00', '16:00:00', 1);
insert into Pmt_Shiftime (Shift_id, Shift_name, Shift_st, Shift_et, Shift_class) values (2, '中', '16:00:00', '00:00:00', 2);
insert into Pmt_Shiftime (Shift_id, Shift_name, Shift_st, Shift_et, Shift_class) values (3, '晚', '00:00:00', '08:00:00', 3);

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

create table Base_RecipeMaterial (
    recipe_Id nvarchar(50) not null,
    material_Id nvarchar(50) not null,
    material_Nme nvarchar(100) not null,
    material_Weight decimal(18,3) not null default 0,
    put_Time int not null default 0,
    edit_User nvarchar(50) null,
    edit_Time datetime null default current_timestamp
);

create table Base_RecipeCratParam (
    param_Id nvarchar(50) not null primary key,
    param_Name nvarchar(50) not null,
    recipe_Id nvarchar(50) not null,
    material_Id nvarchar(50) null,
    param_Value nvarchar(50) null,
    edit_User nvarchar(50) null,
    edit_Time datetime null default current_timestamp
);

-- 配方（配方类别、配方、配方物料、配方工艺参数）
-- 配方类别（recipetype_Id 由数据库生成；SQL Server 上为 identity）
create table Base_RecipeType (
    recipetype_Id integer primary key,
    recipetype_Name nvarchar(50) not null,
    remark nvarchar(200) null,
    record_Time datetime null default current_timestamp
);

-- 批次保存记录（生产报表）
create table Record_SaveDataInfo (
    PlanId nvarchar(50) null,
    SaveCode nvarchar(50) null,
    SaveFinishedNum int null,
    SaveRow int null,
    SaveCol int null,
    SaveVCCSet real null,
    SaveVCCAct real null,
    SaveGFASet real null,
    SaveGFAAct real null,
    Save3thSet real null,
    Save3thAct real null,
    SaveLevel real null,
    SaveFillTime int null,
    SaveSpeed1 int null,
    SaveSpeed2 int null,
    SaveTime int null,
    Record_Time datetime null,
    SaveVCC2thSet real null,
    SaveVCC2thAct real null,
    SaveGFA2thSet real null,
    SaveGFA2thAct real null
);

-- 计划记录（生产分析）
create table LR_plan (
    Dosing_Id int null,
    Plan_Id nvarchar(50) not null primary key,
    Equip_Code nvarchar(50) null,
    Plan_Serial int null,
    Recipe_Code nvarchar(50) null,
    Recipe_Name nvarchar(100) null,
    Version nvarchar(50) null,
    Mixer_Line nvarchar(50) null,
    Recipe_Type int null,
    Shift_Id nvarchar(10) null,
    Shift_Class nvarchar(10) null,
    Plan_Num int null,
    Real_Num int null,
    Duration_Time int null,
    Start_Date nvarchar(19) null,
    End_Date nvarchar(19) null,
    Weight_Man nvarchar(50) null,
    Stock_Man nvarchar(50) null,
    Plan_Batch nvarchar(50) null,
    Plan_State int null,
    Plan_Date nvarchar(19) null,
    IF_FLAG int null
);

-- 批次记录
create table LR_lot (
    Dosing_id int null,
    Plan_id nvarchar(50) null,
    Equip_code nvarchar(50) null,
    Serial_Num int null,
    Prd_date nvarchar(30) null,
    Real_weight float null,
    Real_Error float null,
    Waste_Time int null,
    Warning_sgn int null,
    Net_Weight float null,
    Ng_sgn int null,
    ResetFlag int null,
    ResetStationNo int null,
    Lot_Barcode nvarchar(50) null
);

-- 称量记录
create table LR_weigh (
    Dosing_id int null,
    Plan_id nvarchar(50) null,
    Equip_code nvarchar(50) null,
    Serial_Num int null,
    Weight_ID int null,
    Material_Code nvarchar(50) null,
    Real_Weight float null,
    Real_Error float null,
    Over_Weight decimal(18,3) null,
    Over_Error decimal(18,3) null,
    Waste_Time int null,
    Warning_Sign int null,
    Weight_Time nvarchar(30) null,
    Batch_Number nvarchar(50) null,
    Recipe_code nvarchar(50) null
);

-- 计划的配方明细
create table LR_recipe (
    Plan_id nvarchar(50) null,
    Equip_code nvarchar(50) null,
    Weight_ID int null,
    Material_Code nvarchar(50) null,
    Material_Name nvarchar(100) null,
    Set_Weight real null,
    Set_Error real null,
    CPK_Error decimal(18,3) null,
    Batch_number nvarchar(50) null,
    remark nvarchar(200) null
);

-- 条码扫描记录
create table LR_BarcodeLog (
    Equip_Code nvarchar(50) null,
    Scan_Time nvarchar(30) null,
    Scan_Bar nvarchar(100) null,
    Material nvarchar(100) null,
    Bin int null,
    Scan_State int null,
    IF_Flag int null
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
