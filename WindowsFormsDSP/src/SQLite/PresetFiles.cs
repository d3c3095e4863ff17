using System;
using System.Data.SQLite;
using System.IO;

namespace WindowsFormsDSP.SQLite
{
    /// <summary>
    /// Shared access to the preset database file beside the program; sql holds the one open
    /// connection, locker guards its users.
    /// </summary>
    public class PresetFiles
    {
        public const string DataFile = "PresetFiles.db";
        protected static readonly object locker = new object();
        protected static readonly PresetFiles sql = new PresetFiles();

        private SQLiteConnection conn;

        /// <summary>
        /// A command on the open connection, or null when the database cannot be opened.
        /// </summary>
        public SQLiteCommand GetCommand()
        {
            lock (locker)
            {
                try
                {
                    if (conn == null)
                    {
                        string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DataFile);
                        conn = new SQLiteConnection("Data Source=" + file);
                        conn.Open();
                    }
                    return conn.CreateCommand();
                }
                catch (Exception)
                {
                    conn = null;
                    return null;
                }
            }
        }

        public SQLiteDataReader ExecuteQuery(string sqlcommand)
        {
            SQLiteCommand cmd = GetCommand();
            if (cmd == null)
                return null;
            cmd.CommandText = sqlcommand;
            return cmd.ExecuteReader();
        }

        /// <summary>
        /// Creates the table from its columns when the file does not hold it yet.
        /// </summary>
        public void CreateTable(string name, Field[] columns)
        {
            SQLiteCommand cmd = GetCommand();
            if (cmd == null)
                return;
            cmd.CommandText = string.Format("CREATE TABLE IF NOT EXISTS {0} ({1})", name, string.Join<Field>(", ", columns));
            cmd.ExecuteNonQuery();
        }
    }
}
