// Stand-in for the app's backend: the server's own SQLite database, created from Seed/*.sql on first start.
using System;
using System.Data;
using System.IO;
using Mono.Data.Sqlite;

namespace EvveNix.Server
{
    public static class Db
    {
        public static string DbPath, MediaDir;
        public static readonly object Gate = new object();

        public static void Init(string dataDir, string seedDir)
        {
            DbPath = Path.Combine(dataDir, "server.db3");
            MediaDir = Path.Combine(dataDir, "media");
            Directory.CreateDirectory(MediaDir);
            if (!File.Exists(DbPath))
            {
                string tmp = DbPath + ".new";
                if (File.Exists(tmp)) File.Delete(tmp);
                SqliteConnection.CreateFile(tmp);
                using (var cn = new SqliteConnection("Data Source=" + tmp))
                {
                    cn.Open();
                    string[] files = Directory.GetFiles(seedDir, "*.sql");
                    Array.Sort(files, StringComparer.Ordinal);
                    foreach (string f in files)
                    {
                        using (var tx = cn.BeginTransaction())
                        using (var cmd = cn.CreateCommand())
                        {
                            cmd.Transaction = tx;
                            cmd.CommandText = File.ReadAllText(f);
                            try { cmd.ExecuteNonQuery(); }
                            catch (Exception e) { throw new Exception("Seed file " + Path.GetFileName(f) + ": " + e.Message, e); }
                            tx.Commit();
                        }
                    }
                }
                File.Move(tmp, DbPath);
            }
            // Placeholder files for every sound and video file name the trexes and stops refer to.
            const string names = "SELECT MediaSoundFilename AS F FROM MyGeoTrex_Trex_Main_Descriptions UNION SELECT MediaVideoFilename FROM MyGeoTrex_Trex_Main_Descriptions " +
                "UNION SELECT MediaSoundFilename FROM MyGeoTrex_Trex_Main_Items_Descriptions UNION SELECT MediaVideoFilename FROM MyGeoTrex_Trex_Main_Items_Descriptions";
            foreach (DataRow r in Query(names).Rows)
            {
                string name = Path.GetFileName(r["F"].ToString());
                if (name.Length == 0) continue;
                string file = Path.Combine(MediaDir, name);
                if (!File.Exists(file))
                    File.WriteAllBytes(file, Media.Placeholder(name.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase) ? "video" : "sound"));
            }
        }

        static SqliteConnection Open()
        {
            var cn = new SqliteConnection("Data Source=" + DbPath + ";DateTimeFormat=ISO8601");
            cn.Open();
            return cn;
        }

        static SqliteCommand Command(SqliteConnection cn, string sql, object[] args)
        {
            var cmd = cn.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i + 1 < args.Length; i += 2)
                cmd.Parameters.AddWithValue((string)args[i], args[i + 1] ?? DBNull.Value);
            return cmd;
        }

        // Rows come back as Added (no AcceptChanges), so a client that saves only new rows saves them.
        public static DataTable Query(string sql, params object[] args)
        {
            lock (Gate)
                using (var cn = Open())
                using (var cmd = Command(cn, sql, args))
                using (var da = new SqliteDataAdapter(cmd))
                {
                    var dt = new DataTable();
                    da.AcceptChangesDuringFill = false;
                    da.Fill(dt);
                    return dt;
                }
        }

        public static int Exec(string sql, params object[] args)
        {
            lock (Gate)
                using (var cn = Open())
                using (var cmd = Command(cn, sql, args))
                    return cmd.ExecuteNonQuery();
        }

        public static object Scalar(string sql, params object[] args)
        {
            lock (Gate)
                using (var cn = Open())
                using (var cmd = Command(cn, sql, args))
                    return cmd.ExecuteScalar();
        }

        // Column names of a server table (empty when there is no such table).
        public static DataTable Columns(string table)
        {
            return Query("SELECT name, type FROM pragma_table_info(@t)", "@t", table);
        }
    }
}
