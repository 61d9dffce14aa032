/*
 * Points DbTable at tblHistoryPrint by overriding its table name and column dictionary. get and
 * getAll use only the keys, so rows list these columns in the dictionary's key order.
 */
using System;
using System.Collections.Generic;

namespace lib.model
{
    class TblHistoryPrint : DbTable
    {
        public override String __TABLE { get { return TABLE; } }
        public override Dictionary<String, object> __COLUMNS { get => COLUMNS; set => COLUMNS = value; }
        private readonly string TABLE = "tblHistoryPrint";
        private Dictionary<String, Object> COLUMNS = new Dictionary<string, object>() {
            { "Pallet_Serial_No", "" },
            { "Print_Date", "" },
            { "Part_No", "" },
            { "Part_Code", "" },
            { "Part_Name", "" },
            { "Abbreviation", "" },
            { "Serial_No", "" },
            { "Inspection_Date", "" },
            { "Qty", "" } };
    }
}
