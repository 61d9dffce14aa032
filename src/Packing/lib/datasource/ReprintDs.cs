/*
 * Holds one row of a reprint listing as the No, Pallet and Inspection strings, with a static list
 * shared across the process for collecting such rows.
 */
using System.Collections.Generic;

namespace Packing.lib.datasource
{
    public class ReprintDs
    {
        public static List<ReprintDs> list = new List<ReprintDs>();
      
        public ReprintDs(string No, string Pallet, string Inspection)        
        {
            this.No = No;
            this.Pallet = Pallet;
            this.Inspection = Inspection;
           
        }
        public string No { get; set;}
        public string Pallet { get; set; }
        public string Inspection { get; set; }

    }
}
