-- Tables that Packing reads and writes. T-SQL in types that SQL Server and SQLite both take.
CREATE TABLE tblHistoryPrint (
    Pallet_Serial_No nvarchar(50),
    Print_Date datetime,
    Part_No nvarchar(50),
    Part_Code nvarchar(50),
    Part_Name nvarchar(100),
    Abbreviation nvarchar(100),
    Serial_No nvarchar(2000),
    Inspection_Date nvarchar(10),
    Qty int,
    User_Name nvarchar(50)
);

CREATE TABLE tblTraceabilityData (
    Serial_No nvarchar(50),
    Process_No int,
    LeakTest_Code nvarchar(50)
);

CREATE TABLE tblPartMst (
    Part_No nvarchar(50),
    Part_Name nvarchar(100),
    Part_Code nvarchar(50),
    Abbreviation nvarchar(100)
);
