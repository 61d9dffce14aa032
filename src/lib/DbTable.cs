/*
 * Base for table wrappers: a subclass supplies a table name and a column dictionary, and the
 * shared methods build SQL from them and run it on the process-wide Db connection. Most methods
 * open that connection, run one command and close it in a finally block, so two calls overlapping
 * in time would try to open an already open connection; executeQueryAsync builds its own Db
 * instead. Rows come back as object arrays in column order, which toDict and toCsvFormat reshape.
 * add and set bind column values as parameters, while get, remove, executeQuery and executeUpdate
 * put caller-written SQL text into the command as given.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using System.Threading.Tasks;

namespace lib
{
    public class DbTable
    {
        private String TABLE = "";
        private Dictionary<String, Object> COLUMNS = null;

        /// <summary>
        /// Static, so every subclass instance shares the one Db returned by Db.getInstance; the
        /// first constructor call sets it.
        /// </summary>
        protected static Db db;
        protected int totalPages = 0;
        protected LogWriter logger = LogWriter.getInstance();

        /// <summary>
        /// Starts with AND, so it is appended after an existing WHERE condition. It keeps rows
        /// whose period_from to period_to window holds the current server time. A NULL bound leaves
        /// that side open, both bounds NULL keep the row, and BETWEEN includes both ends.
        /// </summary>
        public readonly string WHERE_PERIOD = @"AND (
                    ( period_to IS NULL AND period_from IS NULL )
                    OR SYSDATETIME() BETWEEN period_from AND period_to
                    OR (period_to IS NULL AND SYSDATETIME() > period_from)
                    OR (period_from IS NULL AND SYSDATETIME() < period_to)
                )";

        /// <summary>
        /// Subclasses override this and __COLUMNS to name their table and columns; every SQL
        /// builder below reads them through these virtual members.
        /// </summary>
        public virtual String __TABLE
        {
            get
            {
                return TABLE;
            }
            set
            {
                TABLE = value;
            }
        }

        public virtual Dictionary<String, Object> __COLUMNS
        {
            get
            {
                return COLUMNS;
            }
            set
            {
                COLUMNS = value;
            }
        }

        public DbTable()
        {
            if (db == null)
            {
                db = Db.getInstance();
            }
        }
        /// <summary>
        /// Builds a string-to-string map from two cells of each row. Rows whose key or value cell
        /// is neither int nor string, such as DBNull or decimal, are skipped, and a repeated key
        /// makes Dictionary.Add throw. Example: row [5, "Box"] with iKey 0 and iValue 1 adds "5"
        /// -&gt; "Box".
        /// </summary>
        public static Dictionary<string, object> toDict(List<Object[]> rows, int iKey, int iValue)
        {
            Dictionary<string, object> ret = new Dictionary<string, object>();
            foreach (Object[] row in rows)
            {
                if (row[iKey] is int && row[iValue] is int)
                {
                    ret.Add(string.Format("{0}", row[iKey]), string.Format("{0}", row[iValue]));
                }
                else if (row[iKey] is int && row[iValue] is string)
                {
                    ret.Add(string.Format("{0}", row[iKey]), string.Format("{0}", row[iValue]));
                }
                else if (row[iKey] is string && row[iValue] is int)
                {
                    ret.Add(string.Format("{0}", row[iKey]), string.Format("{0}", row[iValue]));
                }
                else if (row[iKey] is string && row[iValue] is string)
                {
                    ret.Add(string.Format("{0}", row[iKey]), string.Format("{0}", row[iValue]));
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes one CSV line per row, with each value in double quotes and inner quotes doubled.
        /// DateTime values use the yyMMdd HHmmss pattern instead of their default text. A database
        /// NULL arrives as DBNull, whose text is empty, so it becomes "".
        /// </summary>
        protected string toCsvFormat(List<object[]> rows)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Object[] row in rows)
            {
                int count = 0;
                foreach(Object obj in row)
                {
                    logger.Debug(obj.ToString() + " : " + obj.GetType().ToString());
                    string format = "\"" + obj.ToString().Replace("\"", "\"\"") + "\"";
                    if (obj.GetType().ToString().Equals("System.DateTime"))
                    {
                        format = string.Format("\"{0}\"", ((DateTime)obj).ToString("yyMMdd HHmmss"));
                    }
                    sb.Append((count++ > 0 ? "," : "") + format);
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        protected string toQsParams(Dictionary<String, Object> cols)
        {
            String result = "";
            foreach (KeyValuePair<String, Object> kv in cols)
            {
                result += string.Format("@{0},", kv.Key);
            }
            return result.Length > 0 ? result.Substring(0, result.Length - 1) : "";
        }

        protected string getColumns(Dictionary<String, Object> cols)
        {
            String result = "";
            foreach (KeyValuePair<String, Object> kv in cols)
            {
                result += kv.Key + ",";
            }
            return result.Length > 0 ? result.Substring(0, result.Length - 1) : "";
        }

        /// <summary>
        /// Builds key='value' pairs with single quotes doubled. For example, {Qty: 3, Part_No: A'1}
        /// with delimiter " AND " gives Qty='3' AND Part_No='A''1', and a null value gives key=''.
        /// </summary>
        protected string toQueryString(Dictionary<String, Object> cols, string delimiter = ",")
        {
            int c = 0;
            String result = "";
            foreach (KeyValuePair<String, Object> kv in cols)
            {
                result += (c++ > 0 ? delimiter : "") + kv.Key + "='" + kv.Value?.ToString().Replace("'", "''") + "'";
            }
            return result;
        }

        private string toQueryParams(Dictionary<String, Object> cols, string delimiter = ",")
        {
            int c = 0;
            String result = "";
            foreach (KeyValuePair<String, Object> kv in cols)
            {
                result += (c++ > 0 ? delimiter : "") + kv.Key + "=@" + kv.Key;
            }
            return result;
        }

        /// <summary>
        /// Inserts one row from cols and returns the affected row count, or, with returnId, the
        /// SCOPE_IDENTITY() value read from the single result row. Errors are logged with their
        /// stack trace and rethrown.
        /// </summary>
        public int add(Dictionary<String, Object> cols, bool returnId = false)
        {
            int ret = 0;
            try
            {
                string sql = @"INSERT INTO {0}
                    ({1}) VALUES ({2}); 
                    " + (returnId ? "SELECT SCOPE_IDENTITY()" : "");
                sql = string.Format(sql, __TABLE, getColumns(cols), toQsParams(cols));
                logger.Debug("SQL: " + sql);
                SqlCommand cmd;
                try
                {
                    db.conn.Open();

                    cmd = new SqlCommand();
                    cmd.CommandText = sql;
                    cmd.Connection = db.conn;
                    foreach (KeyValuePair<String, Object> kv in cols)
                    {
                        SqlParameter pm = null;
                        string key = "@" + kv.Key;
                        logger.Debug(string.Format("add new param[{0}] => {1}", key, kv.Value));

                        // Only int, string and DateTime values get a parameter; a value of any
                        // other type, null included, adds none for its placeholder.
                        if (kv.Value is int)
                        {
                            pm = new SqlParameter(key, System.Data.SqlDbType.Int, 0);
                        }
                        else if (kv.Value is string text)
                        {
                            // Strings are sent as the Text type with their own length as the size.
                            pm = new SqlParameter(key, System.Data.SqlDbType.Text, text.Length);
                        }
                        else if (kv.Value is DateTime)
                        {
                            pm = new SqlParameter(key, System.Data.SqlDbType.DateTime);
                        }
                        if (pm != null)
                        {
                            pm.Value = kv.Value;
                            cmd.Parameters.Add(pm);
                        }
                    }

                    cmd.Prepare();
                    if (returnId)
                    {
                        var reader = cmd.ExecuteReader();
                        reader.Read();
                        ret = Convert.ToInt32(reader.GetValue(0));
                        reader.Close();
                    }
                    else
                    {
                        ret = cmd.ExecuteNonQuery();
                        logger.Debug("executed return " + ret.ToString());
                    }
                    cmd.Dispose();
                }
                finally
                {
                    db.conn.Close();
                }
            }
            catch (Exception e)
            {
                logger.Error(e.Message + e.StackTrace);
                throw;
            }
            return ret;
        }
        /// <summary>
        /// Runs the query on a thread-pool task with its own Db, which shadows the static field, so
        /// it never opens or closes the shared connection; the task's result is the row list.
        /// </summary>
        public Task<List<Object[]>> executeQueryAsync(string sql)
        {
            return Task.Run(() =>
            {
                List<Object[]> ret = new List<Object[]>();
                logger.Debug("SQL: " + sql);
                Db db = new Db(DbConfig.getInstance());
                try
                {
                    db.conn.Open();
                    SqlCommand st = new SqlCommand(sql, db.conn);
                    var rs = st.ExecuteReader();
                    while (rs.Read())
                    {
                        Object[] cols = new object[rs.FieldCount];
                        for (int i = 0; i < rs.FieldCount; i++)
                        {
                            cols[i] = rs.GetValue(i);
                        }
                        ret.Add(cols);
                    }
                    rs.Close();
                    st.Dispose();
                }
                finally
                {
                    db.conn.Close();
                }
                return ret;
            });
        }
        /// <summary>
        /// Reads every column of every result row into an object array in select order; SQL NULL
        /// comes back as DBNull.Value.
        /// </summary>
        public List<Object[]> executeQuery(string sql)
        {
            List<Object[]> ret = new List<Object[]>();
            logger.Debug("SQL: " + sql);
            try
            {
                db.conn.Open();
                SqlCommand st = new SqlCommand(sql, db.conn);
                var rs = st.ExecuteReader();
                while (rs.Read())
                {
                    Object[] cols = new object[rs.FieldCount];
                    for (int i = 0; i < rs.FieldCount; i++)
                    {
                        cols[i] = rs.GetValue(i);
                    }
                    ret.Add(cols);
                }
                rs.Close();
                st.Dispose();
            }
            finally
            {
                db.conn.Close();
            }
            return ret;
        }
        /// <summary>
        /// Returns the count reported by ExecuteNonQuery for the given statement.
        /// </summary>
        public int executeUpdate(string sql)
        {
            int ret = 0;
            logger.Debug("SQL: " + sql);
            try
            {
                db.conn.Open();
                SqlCommand st = new SqlCommand(sql, db.conn);
                ret = st.ExecuteNonQuery();
                st.Dispose();
            }
            finally
            {
                db.conn.Close();
            }
            return ret;
        }

        /// <summary>
        /// Only the keys of cols are used, as the select list. Example: get(cols, "Qty &gt; 0",
        /// "10", "Print_Date") builds SELECT  TOP 10 &lt;keys&gt; FROM &lt;table&gt; WHERE Qty &gt;
        /// 0 ORDER BY Print_Date Asc. A null where, limit or orderby drops that clause.
        /// </summary>
        public List<Object[]> get(Dictionary<String, Object> cols, String where = null, String limit = null, String orderby = null, String ordertype = "Asc")
        {
            List<Object[]> ret = new List<Object[]>();
            string sql = "SELECT " + ((limit != null ? " TOP " + limit + " " : "")) + getColumns(cols) + " FROM " + __TABLE +
                (where != null ? " WHERE " + where : "") +
                (orderby != null ? " ORDER BY " + orderby + " " + ordertype : "");
            logger.Debug("SQL: " + sql);
            try
            {
                try
                {
                    db.conn.Open();
                    SqlCommand st = new SqlCommand(sql, db.conn);
                    var rs = st.ExecuteReader();
                    while (rs.Read())
                    {
                        Object[] row = new object[rs.FieldCount];
                        for (int i = 0; i < rs.FieldCount; i++)
                        {
                            row[i] = rs.GetValue(i);
                        }
                        ret.Add(row);
                    }
                    rs.Close();
                    st.Dispose();
                }
                catch (Exception e)
                {
                    logger.Error(e.Message + ":" + e.StackTrace);
                    throw;
                }
            }
            finally
            {
                db.conn.Close();
            }
            return ret;
        }

        /// <summary>
        /// Binds each value as a parameter, sending null as DBNull.Value. With the default where of
        /// 1=1, every row of the table is updated; the return value is the affected row count.
        /// </summary>
        public int set(Dictionary<String, Object> cols, String where = "1=1")
        {
            int affectedRows = 0;
            string sql = "UPDATE " + __TABLE + " SET " + toQueryParams(cols) + " WHERE " + where;
            logger.Debug("SQL: " + sql);
            try
            {
                try
                {
                    db.conn.Open();
                    SqlCommand st = new SqlCommand(sql, db.conn);
                    foreach (KeyValuePair<String, Object> kv in cols)
                    {
                        st.Parameters.AddWithValue("@" + kv.Key, kv.Value ?? DBNull.Value);
                    }
                    affectedRows = st.ExecuteNonQuery();
                    logger.Debug("executed return " + affectedRows.ToString());
                    st.Dispose();
                }
                catch (Exception e)
                {
                    logger.Error(e.Message + ":" + e.StackTrace);
                    throw;
                }
            }
            finally
            {
                db.conn.Close();
            }
            return affectedRows;
        }
        public int remove(String where = null)
        {
            int affectedRows = 0;
            // A null where writes a message to the console and returns 0 without running any
            // statement, so deleting every row needs an explicit condition such as 1=1.
            if (where == null)
            {
                Console.WriteLine("Removing without where condition is not allowed!");
                return affectedRows;
            }
            string sql = "DELETE  FROM " + __TABLE + " WHERE " + where;
            logger.Debug("SQL: " + sql);
            try
            {
                try
                {
                    db.conn.Open();
                    SqlCommand st = new SqlCommand(sql, db.conn);
                    affectedRows = st.ExecuteNonQuery();
                    st.Dispose();
                }
                catch (Exception e)
                {
                    logger.Error(e.Message + ":" + e.StackTrace);
                    throw;
                }
            }
            finally
            {
                db.conn.Close();
            }
            return affectedRows;
        }

        /// <summary>
        /// The virtual method delegates to the non-virtual _getAll, so an override can still reach
        /// the base behaviour; getAllCsv pairs with _getAllCsv the same way.
        /// </summary>
        public virtual List<Object[]> getAll()
        {
            return _getAll();
        }
        public List<Object[]> _getAll()
        {
            return get(__COLUMNS);
        }
        public virtual string getAllCsv()
        {
            return _getAllCsv();
        }
        public string _getAllCsv()
        {
            List<Object[]> rows = get(__COLUMNS);
            return toCsvFormat(rows);
        }
    }
}
