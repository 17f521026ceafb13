-- Tables and columns that ProScreenFunc and FrmDoorSill read and write.
CREATE TABLE tb_Station (StationID uniqueidentifier PRIMARY KEY, StationNo nvarchar(50), Des nvarchar(100));

CREATE TABLE tb_Product (ProductID uniqueidentifier PRIMARY KEY, PartNo nvarchar(100), ProductName nvarchar(200), StockNo nvarchar(50),
    IsHigh int, PackQty int, Des nvarchar(100));

CREATE TABLE tb_PunchAndStation (ID int IDENTITY(1,1) PRIMARY KEY, StationID uniqueidentifier, DeviceNo nvarchar(50),
    ProductID1 uniqueidentifier, ProductID2 uniqueidentifier, ProductID3 uniqueidentifier, ProductID4 uniqueidentifier,
    ProductID5 uniqueidentifier, ProductID6 uniqueidentifier, ProductID7 uniqueidentifier, ProductID8 uniqueidentifier,
    ProductID9 uniqueidentifier, ProductID10 uniqueidentifier, ProductID11 uniqueidentifier, ProductID12 uniqueidentifier,
    ProductID13 uniqueidentifier, ProductID14 uniqueidentifier,
    Qty3 nvarchar(10), Qty4 nvarchar(10), Qty5 nvarchar(10), Qty6 nvarchar(10), Qty7 nvarchar(10), Qty8 nvarchar(10),
    Qty9 nvarchar(10), Qty10 nvarchar(10), Qty11 nvarchar(10), Qty12 nvarchar(10), Qty13 nvarchar(10), Qty14 nvarchar(10),
    CreateTine datetime DEFAULT (getdate()));

CREATE TABLE tb_Plan_Punch (ID uniqueidentifier PRIMARY KEY, OrderNo nvarchar(50), Item int, PartNo nvarchar(100),
    OrderCount int, CompleteCount int DEFAULT 0, BadCount int DEFAULT 0, IsFinish int DEFAULT 0, CreateTime datetime DEFAULT (getdate()));

CREATE TABLE tb_Plan_Punch_214 (ID uniqueidentifier PRIMARY KEY, OrderNo nvarchar(50), PartNo nvarchar(100), StationId uniqueidentifier,
    OrderCount int, CompleteCount int DEFAULT 0, BadCount int DEFAULT 0, IsFinish int DEFAULT 0, CreateTime datetime DEFAULT (getdate()));

CREATE TABLE tb_Punch_Code_Record (ID uniqueidentifier PRIMARY KEY, barcode nvarchar(100), BcpID uniqueidentifier, ZcID uniqueidentifier,
    OrderNo nvarchar(50), WorkClass nvarchar(50), CreateTime datetime DEFAULT (getdate()), PlanID uniqueidentifier, SerialNo nvarchar(100),
    barCode1 nvarchar(100), barCode2 nvarchar(100), barCode3 nvarchar(100), barCode4 nvarchar(100), barCode5 nvarchar(100), barCode6 nvarchar(100),
    StationId uniqueidentifier, StationDescription nvarchar(100), ToVisual int, PrintTime datetime);

CREATE TABLE tb_Punch_Code_Record_Del (ID uniqueidentifier, barcode nvarchar(100), BcpID uniqueidentifier, ZcID uniqueidentifier,
    OrderNo nvarchar(50), WorkClass nvarchar(50), CreateTime datetime, PlanID uniqueidentifier, SerialNo nvarchar(100),
    barCode1 nvarchar(100), barCode2 nvarchar(100), barCode3 nvarchar(100), barCode4 nvarchar(100), barCode5 nvarchar(100), barCode6 nvarchar(100),
    StationId uniqueidentifier, StationDescription nvarchar(100), ToVisual int, PrintTime datetime);

CREATE TABLE tb_Punch_Code_Record_BF (ID uniqueidentifier PRIMARY KEY, barcode nvarchar(100), BcpID uniqueidentifier, ZcID uniqueidentifier,
    OrderNo nvarchar(50), WorkClass nvarchar(50), CreateTime datetime DEFAULT (getdate()), PlanID uniqueidentifier);

CREATE TABLE tb_Punch_Code_Record2 (ID uniqueidentifier PRIMARY KEY, barcode nvarchar(100), isOK int, planID uniqueidentifier,
    createtime datetime DEFAULT (getdate()));

CREATE TABLE tb_Punch_Code_Record_DoorSill_214 (ID uniqueidentifier PRIMARY KEY, barcode nvarchar(100), BcpID uniqueidentifier,
    ZcID uniqueidentifier, OrderNo nvarchar(50), WorkClass nvarchar(50), CreateTime datetime DEFAULT (getdate()), PlanID uniqueidentifier,
    SerialNo nvarchar(100), barCode1 nvarchar(100), barCode2 nvarchar(100), barCode3 nvarchar(100), barCode4 nvarchar(100),
    barCode5 nvarchar(100), barCode6 nvarchar(100), StationId uniqueidentifier, IsIndia int, ToVisual int, PrintTime datetime,
    FinishTime datetime, Flag int);

CREATE TABLE tb_StockIn (ID int IDENTITY(1,1) PRIMARY KEY, barcode nvarchar(100), paintCode nvarchar(100), ZcCode nvarchar(100),
    pass int, createTime datetime DEFAULT (getdate()));

CREATE TABLE tb_InspectResult (ID int IDENTITY(1,1) PRIMARY KEY, barcode nvarchar(100), productInfo nvarchar(200),
    createTime datetime DEFAULT (getdate()));

CREATE TABLE tb_BarCode (ID int IDENTITY(1,1) PRIMARY KEY, BarCode nvarchar(100), OneBarCode nvarchar(100));

-- The linked server's view [WELVENEX1].[dbo].[v_Code], kept as a local table.
CREATE TABLE v_Code (BarCode nvarchar(100), OneBarCode nvarchar(100));

CREATE TABLE tb_Box_Record (ID int IDENTITY(1,1) PRIMARY KEY, BarCode nvarchar(100), BoxNo nvarchar(100),
    CreateTime datetime DEFAULT (getdate()));

CREATE TABLE tb_Box_WheelBrow (ID int IDENTITY(1,1) PRIMARY KEY, BoxNo nvarchar(100), Flag int, PartNo nvarchar(100),
    PartName nvarchar(200), BatchNo nvarchar(50), Validity nvarchar(50), ValidityDate nvarchar(50), CreateTime datetime DEFAULT (getdate()));

CREATE TABLE tb_ScanRecord_Laser (ID int IDENTITY(1,1) PRIMARY KEY, BarCode nvarchar(100), LeftOrRight nvarchar(10), MCode nvarchar(50),
    ScanTime datetime DEFAULT (getdate()));

CREATE TABLE tb_ScanRecord_LaserL (ID int IDENTITY(1,1) PRIMARY KEY, BarCode nvarchar(100), LeftOrRight nvarchar(10), MCode nvarchar(50),
    ScanTime datetime DEFAULT (getdate()));

CREATE TABLE tb_ToWmsRecord (Id int IDENTITY(1,1) PRIMARY KEY, BarCode nvarchar(100), CreateTime datetime DEFAULT (getdate()));

CREATE TABLE tb_Signal (IsHigh int, State int, IsFinish int);

CREATE TABLE tb_SpecialVisual (ID int IDENTITY(1,1) PRIMARY KEY, SpecialPartNo nvarchar(100));

CREATE TABLE tb_SpecialHybrid (ID int IDENTITY(1,1) PRIMARY KEY, SpecialPartNo nvarchar(100));

CREATE TABLE tb_SpcialStockNo (ID int IDENTITY(1,1) PRIMARY KEY, SpecialStockNo nvarchar(50));

CREATE TABLE tb_SpcialNotFacStockNo (ID int IDENTITY(1,1) PRIMARY KEY, NotFacStockNo nvarchar(50));

CREATE TABLE tb_Assembly_254 (ID nvarchar(50) PRIMARY KEY, PartNo nvarchar(100), PartName nvarchar(200), BatchNo nvarchar(50),
    Color nvarchar(50), PartType nvarchar(50), TapeBatchNo nvarchar(50), Validity nvarchar(50), ValidityDate nvarchar(50),
    Des nvarchar(100), Flag int, BarCode nvarchar(200), PrintTime datetime, CreateTime datetime DEFAULT (getdate()));
