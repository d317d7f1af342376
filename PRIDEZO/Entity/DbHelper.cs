/*
 * Runs SQL on the SQLite file named by the DbPath setting. Each call opens its own connection and
 * closes it before returning, so no transaction or connection state spans calls. Arguments bind by
 * position: args[0] is @p0, args[1] is @p1.
 */
using System;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;
using PRIDEZO.Common;

namespace PRIDEZO.Entity
{
    /// <summary>
    /// The SQLite database at the path of the setting DbPath; values always go in as parameters @p0, @p1, ...
    /// </summary>
    public static class DbHelper
    {
        public static string DbPath
        {
            // A relative setting is resolved against the program's directory; an absolute one is
            // returned as it is by Path.Combine.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Config.GetConfig("DbPath")); }
        }

        /// <summary>
        /// create the database from the schema file when it does not exist yet.
        /// </summary>
        public static void CreateDatabase(string schemaFile)
        {
            // The check must come first: opening a SQLite connection creates the file, so the
            // schema runs only on the first start.
            if (File.Exists(DbPath))
                return;
            ExecuteNonQuery(File.ReadAllText(schemaFile));
        }

        static SqliteCommand CreateCommand(SqliteConnection conn, string sql, object[] args)
        {
            SqliteCommand cmd = new SqliteCommand(sql, conn);
            for (int i = 0; i < args.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            return cmd;
        }

        static SqliteConnection Open()
        {
            // Waits up to 30 seconds on a locked database before failing.
            SqliteConnection conn = new SqliteConnection("Data Source=" + DbPath + ";Version=3;Default Timeout=30;");
            conn.Open();
            return conn;
        }

        public static int ExecuteNonQuery(string sql, params object[] args)
        {
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = CreateCommand(conn, sql, args))
                return cmd.ExecuteNonQuery();
        }

        public static object ExecuteScalar(string sql, params object[] args)
        {
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = CreateCommand(conn, sql, args))
                return cmd.ExecuteScalar();
        }

        public static DataTable GetDataTable(string sql, params object[] args)
        {
            using (SqliteConnection conn = Open())
            using (SqliteCommand cmd = CreateCommand(conn, sql, args))
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(cmd))
            {
                DataTable dt = new DataTable();
                // The adapter fills the table from the command's connection, which is already
                // open.
                adapter.Fill(dt);
                return dt;
            }
        }
    }
}
