// Stand-in for the app's backend: helpers to read requests and build the DataSet replies the app checks.
using System;
using System.Data;
using System.Globalization;
using System.IO;

namespace EvveNix.Server
{
    public static partial class Logic
    {
        public static DataSet Guard(DataSet ds, Func<DataSet, DataSet> body)
        {
            try { return body(ds) ?? Error("MyGeoTrex", "No answer"); }
            catch (Exception e) { Log(e); return Error("MyGeoTrex", e.Message); }
        }

        public static void Log(Exception e)
        {
            try { Console.Error.WriteLine(DateTime.Now.ToString("s") + " " + e); } catch { }
        }

        // The app's error table: named ERROR, with both column names the callers read.
        public static DataSet Error(string dsName, string message)
        {
            var ds = new DataSet(dsName);
            var dt = ds.Tables.Add("ERROR");
            dt.Columns.Add("Message", typeof(string));
            dt.Columns.Add("Description", typeof(string));
            dt.Rows.Add(message, message);
            return ds;
        }

        public static DataSet Reply(DataTable dt, string tableName)
        {
            var ds = new DataSet("MyGeoTrex");
            dt.TableName = tableName;
            ds.Tables.Add(dt);
            return ds;
        }

        public static DataTable Table(DataSet ds)
        {
            if (ds == null || ds.Tables.Count == 0) return null;
            return ds.Tables[0];
        }

        public static DataRow Row(DataSet ds)
        {
            var dt = Table(ds);
            if (dt == null) return null;
            if (dt.Rows.Count > 0) return dt.Rows[0];
            // A request sent with no rows carries its values in the column defaults.
            return dt.NewRow();
        }

        static DataColumn Col(DataRow r, string name)
        {
            if (r == null) return null;
            DataColumnCollection cols = r.Table.Columns;
            if (cols.Contains(name)) return cols[name];
            foreach (DataColumn c in cols)
                if (string.Equals(c.ColumnName, name, StringComparison.OrdinalIgnoreCase)) return c;
            return null;
        }

        public static bool Has(DataRow r, string name)
        {
            var c = Col(r, name);
            return c != null && r[c] != DBNull.Value && r[c] != null;
        }

        public static string Str(DataRow r, string name, string def = "")
        {
            var c = Col(r, name);
            if (c == null || r[c] == DBNull.Value || r[c] == null) return def;
            if (r[c] is DateTime) return ((DateTime)r[c]).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return Convert.ToString(r[c], CultureInfo.InvariantCulture);
        }

        public static double Num(DataRow r, string name, double def = 0)
        {
            string s = Str(r, name, null);
            if (s == null) return def;
            double d;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
            bool b;
            if (bool.TryParse(s, out b)) return b ? 1 : 0;
            return def;
        }

        public static DateTime Date(DataRow r, string name, DateTime def)
        {
            var c = Col(r, name);
            if (c == null || r[c] == DBNull.Value || r[c] == null) return def;
            if (r[c] is DateTime) return (DateTime)r[c];
            DateTime d;
            string s = Convert.ToString(r[c], CultureInfo.InvariantCulture);
            if (DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
            if (DateTime.TryParse(s, CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.None, out d)) return d;
            return def;
        }

        public static string SqlDate(DateTime d)
        {
            return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static double Haversine(double lat1, double lon1, double lat2, double lon2)
        {
            const double R = 6371000.0;
            double dLat = (lat2 - lat1) * Math.PI / 180, dLon = (lon2 - lon1) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                       Math.Cos(lat1 * Math.PI / 180) * Math.Cos(lat2 * Math.PI / 180) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * R * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }
    }
}
