/*
 * Reads the server, user, password and database name once from the DataBase section of
 * Packing.ini, and returns that cached object on every later getInstance call.
 */
using System;

namespace lib
{
    public class DbConfig
    {
        private static DbConfig dbConfig = null;
        public String servername { get; set; }
        public String username { get; set; }
        public String password { get; set; }
        public String database { get; set; }
        public String charset { get; set; }

        public static DbConfig getInstance()
        {
            if (dbConfig == null)
            {
                IniFile ini = new IniFile("Packing.ini");
                // charset is fixed in code rather than read from the file, and Db does not put it
                // into its connection string.
                dbConfig = new DbConfig
                {
                    servername = ini.Read("ServerName", "DataBase"),
                    username = ini.Read("UserID", "DataBase"),
                    password = ini.Read("Password", "DataBase"),
                    database = ini.Read("DatabaseName", "DataBase"),
                    charset = "UTF8"
                };
            }
            return dbConfig;
        }
    }
}
