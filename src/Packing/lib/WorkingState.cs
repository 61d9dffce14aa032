/*
 * Holds the in-progress packing state as ten string properties saved to and loaded from a JSON
 * file through JsonFileReader. Save writes with Newtonsoft.Json and Load reads back with
 * System.Text.Json, matching the lowercase property names as they stand. A string indexer reaches
 * any property by name through reflection, so callers can read or set fields chosen at run time.
 */
using Newtonsoft.Json;
using System;

namespace Packing.lib
{
    public class WorkingState
    {
        private WorkingState()
        {
        }

        [JsonConstructor]
        public WorkingState(string step, string pallet_no, string scan_count, string leaktest_code, string packing_time, string serial_no, string part_name, string part_code, string abbreviation, string part_no)
        {
            this.step = step;  
            this.pallet_no = pallet_no;
            this.scan_count = scan_count;
            this.leaktest_code = leaktest_code;
            this.packing_time = packing_time;
            this.serial_no = serial_no;
            this.part_name = part_name;
            this.part_code = part_code;
            this.abbreviation = abbreviation;
            this.part_no = part_no;
        }

        /// <summary>
        /// The name must match a public property exactly, including case, e.g. "pallet_no"; for any
        /// other name GetProperty returns null and the access throws. The setter needs a value of
        /// the property's type, here a string.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                Type myType = typeof(WorkingState);
                System.Reflection.PropertyInfo myPropInfo = myType.GetProperty(propertyName);

                return myPropInfo.GetValue(this, null);
            }
            set
            {
                Type myType = typeof(WorkingState);
                System.Reflection.PropertyInfo myPropInfo = myType.GetProperty(propertyName);

                myPropInfo.SetValue(this, value, null);
            }
        }



        public string step { get; set; }
        public string pallet_no { get; set; }
        public string scan_count { get; set; }
        public string leaktest_code { get; set; }
        public string packing_time { get; set; }
        public string serial_no { get; set; }

        public string part_name { get; set; }
        public string part_code { get; set; }

        public string abbreviation { get; set; }

        public string part_no { get; set; }


        public static WorkingState Load(string filename)
        {
            // The result is null when the file holds JSON null.
            return JsonFileReader.Read<WorkingState>(filename);
        }

        /// <summary>
        /// Null properties are omitted from the file, so loading it gives null for those fields
        /// again.
        /// </summary>
        public static void Save(WorkingState working, string filename)
        {
            JsonFileReader.Save(working, filename);
        }

    }
}
