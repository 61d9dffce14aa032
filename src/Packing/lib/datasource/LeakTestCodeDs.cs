/*
 * Represents one leak-test code tied to a Box_Id, with its packing time, serial number and part
 * master fields, and fills those fields from SQL queries run through a new DbTable per call.
 * Traceability rows can be fetched synchronously or, if the constructor is asked, in a background
 * task that raises OnFinishedGetRelatedTraceabilityData after SerialNo is set. Equality and
 * hashing use only LeakTestCode. Static members hold a process-wide list and the latest print and
 * reprint values.
 */
using lib;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Packing.lib.datasource
{
    public class LeakTestCodeDs
    {
        public static List<LeakTestCodeDs> list = new List<LeakTestCodeDs>();
        public delegate void FinishedGetRelatedTraceabilityDataCallback(LeakTestCodeDs LeakTestCodeDs);
        public event FinishedGetRelatedTraceabilityDataCallback OnFinishedGetRelatedTraceabilityData;

        public LeakTestCodeDs(string Box_Id, string LeakTestCode, string? PackingTime = null, string? SerialNo = null, bool isGetTraceabilityDataInBackground = false)
        {
            this.Box_Id = Box_Id;
            this.LeakTestCode = LeakTestCode;
            // A null or empty PackingTime falls back to the current local time; any other value
            // must match yyyy-MM-dd HH:mm:ss exactly, with a 24-hour clock, or ParseExact throws
            // FormatException.
            if (PackingTime != null && PackingTime != string.Empty)
            {
                this.PackingTime = DateTime.ParseExact(PackingTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            else
            {
                this.PackingTime = DateTime.Now;
            }
            this.SerialNo = SerialNo;
            // The async lambda is started and not awaited, so the constructor returns before the
            // query ends; subscribe to OnFinishedGetRelatedTraceabilityData to learn when SerialNo
            // is ready. With no rows, the method sets RelatedTraceabilityDataList to null, then
            // this lambda assigns the returned empty list.
            if (isGetTraceabilityDataInBackground) new Action(async () =>
            {
                // 데이터 베이스에서 시리얼넘버를 통해 리키지추적 관련 정보를 가져온다.
                List<object[]> list = await GetRelatedTraceabilityDataAsync(LeakTestCode);
                this.RelatedTraceabilityDataList = list;
            })();
        }

        // READ
        public string Box_Id { get; set; }
        public DateTime PackingTime { get; set; }
        public string LeakTestCode { get; set; }
        public string SerialNo { get; set; }
        public string PartName { get; set; }
        public string PartCode { get; set; }

        public string Abbreviation { get; set; }

        public string PartNo { get; set; }

        /// <summary>
        /// Static, so each Reprint and Print value is one process-wide slot shared by all instances
        /// and holding whatever was set last.
        /// </summary>
        public static string ReprintPalletSerialNo { get; set; }
        public static string ReprintPrintDate { get; set; }
        public static string ReprintPartNo { get; set; }
        public static string ReprintPartCode { get; set; }
        public static string ReprintPartName { get; set; }
        public static string ReprintAbbreviation { get; set; }

        public static string ReprintSerialNo { get; set; }
        public static string ReprintInspectionDate { get; set; }

        public static string ReprintQty { get; set; }

        public static string ReprintUserName { get; set; }

        public static string PrintPalletSerialNo { get; set; }
        public static string PrintInspectionDate { get; set; }

        public static string PrintQty { get; set; }

        public List<object[]> RelatedTraceabilityDataList { get; set; }

        public List<object[]> RelatedMstDataList { get; set; }

        public List<object[]> RelateReprintDataList { get; set; }

        public List<object[]> RelatePrintDataList { get; set; }

        /// <summary>
        /// Two objects are equal when they hold the same LeakTestCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is LeakTestCodeDs other && other.LeakTestCode == this.LeakTestCode;
        }

        /// <summary>
        /// Matches Equals; throws when LeakTestCode is null, so objects put in hashed collections
        /// need a code.
        /// </summary>
        public override int GetHashCode()
        {
            return this.LeakTestCode.GetHashCode();
        }

        private async Task<List<object[]>> GetRelatedTraceabilityDataAsync(string LeakTestCode)
        {
            DbTable db = new DbTable();
            // The inner query picks one Serial_No with a matching LeakTest_Code and the outer
            // query returns every row for that serial in Process_No order, so all rows share
            // column 0. Single quotes are doubled to stay inside the literal, e.g. A'1 becomes
            // A''1.
            string sql = @"
                SELECT Serial_No, Process_No FROM tblTraceabilityData
                WHERE Serial_No IN (
                 SELECT top 1 Serial_No
                   FROM tblTraceabilityData
                  WHERE 1=1
                    AND LeakTest_Code = '" + LeakTestCode?.Replace("'", "''") + @"'
                )
                ORDER BY Process_No
                ";
            List<object[]> list = await db.executeQueryAsync(sql);
            // With no rows both SerialNo and the list are set to null, while the empty list is
            // still returned.
            if (list.Count > 0)
            {
                this.SerialNo = list[0][0].ToString();
                this.RelatedTraceabilityDataList = list;
            }
            else
            {
                this.SerialNo = null;
                this.RelatedTraceabilityDataList = null;
            }
            // Raised after the fields are updated, so handlers see the new SerialNo.
            this.OnFinishedGetRelatedTraceabilityData?.Invoke(this);
            return list;
        }


        /// <summary>
        /// Synchronous counterpart running the same query and field updates, but it raises no
        /// event.
        /// </summary>
        public List<object[]> GetRelatedTraceabilityData()
        {
            DbTable db = new DbTable();
            string sql = @"
                SELECT Serial_No, Process_No FROM tblTraceabilityData
                WHERE Serial_No IN (
                 SELECT top 1 Serial_No
                   FROM tblTraceabilityData
                  WHERE 1=1
                    AND LeakTest_Code = '" + LeakTestCode?.Replace("'", "''") + @"'
                )
                ORDER BY Process_No
                ";
            List<object[]> list = db.executeQuery(sql);
            if (list.Count > 0)
            {
                this.SerialNo = list[0][0].ToString();
                this.RelatedTraceabilityDataList = list;
            }
            else
            {
                this.SerialNo = null;
                this.RelatedTraceabilityDataList = null;
            }

            return list;
           
        }

        /// <summary>
        /// Copies the first matching row's columns, in query order Part_Name, Part_Code,
        /// Abbreviation, Part_No, into the matching properties; when none match, all four and
        /// RelatedMstDataList become null.
        /// </summary>
        public List<object[]> GetRelatedMstData(string partNo)
        {
            DbTable db = new DbTable();
            string sql = @"
                SELECT Part_Name, Part_Code, Abbreviation, Part_No FROM tblPartMst
                WHERE Part_No = '" + partNo?.Replace("'", "''") + @"'               
                ";
            List<object[]> list = db.executeQuery(sql);
            if (list.Count > 0)
            {
                this.PartName = list[0][0].ToString();
                this.PartCode = list[0][1].ToString();
                this.Abbreviation = list[0][2].ToString();
                this.PartNo = list[0][3].ToString();
                this.RelatedMstDataList = list;
            }
            else
            {
                this.PartName = null;
                this.PartCode = null;
                this.Abbreviation = null;
                this.PartNo = null;
                this.RelatedMstDataList = null;
            }

            return list;

        }

        /// <summary>
        /// An aggregate with no GROUP BY, so the result is one row holding the largest
        /// Pallet_Serial_No.
        /// </summary>
        public static List<object[]> GetRelatedSerialPrintData()
        {
            DbTable db = new DbTable();
            string sql = @"
                SELECT Max(Pallet_Serial_No) FROM tblHistoryPrint 
                ";
            List<object[]> list = db.executeQuery(sql);
            
            return list;

        }
        /// <summary>
        /// Returns every history row for the pallet serial, columns 0 to 9 from Pallet_Serial_No to
        /// User_Name; no properties are set here.
        /// </summary>
        public static List<object[]> GetRelatedReprintDataSelect(string PalletSerialNo)
        {
            DbTable db = new DbTable();
            string sql = @"
                SELECT [Pallet_Serial_No], [Print_Date], [Part_No], [Part_Code], [Part_Name], [Abbreviation], [Serial_No], [Inspection_Date], [Qty], [User_Name] FROM [tblHistoryPrint]
                WHERE Pallet_Serial_No = '" + PalletSerialNo?.Replace("'", "''") + @"'               
                ";
            List<object[]> list = db.executeQuery(sql);

            return list;

        }

        /// <summary>
        /// The inner query takes the ten latest rows by Print_Date and the outer one reorders them
        /// ascending, so with 25 rows the result is rows 16 to 25, oldest first.
        /// </summary>
        public static List<object[]> GetRelatedReprintData()
        {
            DbTable db = new DbTable();
            string sql = @"
                SELECT [Pallet_Serial_No] , [Inspection_Date] FROM(
                SELECT top 10 [Pallet_Serial_No] , [Inspection_Date], [Print_Date]  FROM [tblHistoryPrint]
                order by [Print_Date] desc) as Data  order by [Print_Date]                             
                ";
            List<object[]> list = db.executeQuery(sql);

            return list;

        }
    }
}
