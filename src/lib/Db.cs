/*
 * Wraps one SqlConnection built from DbConfig settings; getInstance creates a shared instance on
 * its first call and returns it afterwards, while the public constructor makes independent ones.
 */
using System.Data.SqlClient;

namespace lib
{
    public class Db
    {
        public SqlConnection conn { get; set; }
        private static Db db = null;
        public Db(DbConfig config)
        {
            var connectionString = "Data Source={0};Initial Catalog={1};User Id={2};Password={3};TrustServerCertificate=True;Connection Timeout=30;";
            // The connection is only built here; it is not opened.
            conn = new SqlConnection(string.Format(connectionString, config.servername, config.database, config.username, config.password));
        }

        public static Db getInstance()
        {
            if (db == null)
            {
                db = new Db(DbConfig.getInstance());
            }
            return db;
        }
    }
}
