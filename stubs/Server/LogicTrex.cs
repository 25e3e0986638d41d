// Stand-in for the app's backend: stops, events, whole trexes, stats, ratings, friends, favourites, created trexes.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace EvveNix.Server
{
    public static partial class Logic
    {
        // ---------- stops ----------

        // The trex's stops: every column of the items table plus the description columns, distance from the trex's point.
        static DataTable Items(string trexGuid, string itemGuid, string lang)
        {
            DataTable t = Db.Query("SELECT I.*, D.Language, D.DescriptionShort, D.DescriptionLong, D.FontName, D.FontSize, D.FontStyle, D.FontColor, " +
                "D.HasMediaSound, D.MediaSoundType, D.MediaSoundFilename, D.HasMediaVideo, D.MediaVideoType, D.MediaVideoFilename, " +
                "M.GeoLat AS TrexGeoLat, M.GeoLong AS TrexGeoLong FROM MyGeoTrex_Trex_Main_Items I " +
                "JOIN MyGeoTrex_Trex_Main M ON M.GUID = I.TrexMainGUID " +
                "LEFT JOIN MyGeoTrex_Trex_Main_Items_Descriptions D ON D.GUID = (SELECT D2.GUID FROM MyGeoTrex_Trex_Main_Items_Descriptions D2 " +
                "WHERE D2.TrexMainItemsGUID = I.GUID AND D2.Active = 1 ORDER BY D2.Language = @l DESC LIMIT 1) " +
                "WHERE I.Active = 1 AND (@t = '' OR I.TrexMainGUID = @t COLLATE NOCASE) AND (@i = '' OR I.GUID = @i COLLATE NOCASE) " +
                "ORDER BY I.SortOrder, I.Level", "@t", trexGuid ?? "", "@i", itemGuid ?? "", "@l", lang);
            foreach (DataRow r in t.Rows)
            {
                r["GUID"] = r["GUID"].ToString().ToUpperInvariant();
                r["TrexMainGUID"] = r["TrexMainGUID"].ToString().ToUpperInvariant();
                r["DistanceInMeters"] = Math.Round(Haversine(Convert.ToDouble(r["TrexGeoLat"]), Convert.ToDouble(r["TrexGeoLong"]),
                    Convert.ToDouble(r["GeoLat"]), Convert.ToDouble(r["GeoLong"])), 1);
                r["MediaSoundFilename"] = MediaUrl(r["MediaSoundFilename"]);
                r["MediaVideoFilename"] = MediaUrl(r["MediaVideoFilename"]);
            }
            t.Columns.Remove("TrexGeoLat");
            t.Columns.Remove("TrexGeoLong");
            t.TableName = "MyGeoTrex_Trex_Main_Items";
            return t;
        }

        public static DataSet MyGeoTrexGetTrexItem(DataSet ds)
        {
            DataRow r = Row(ds);
            if (r == null) return Error("MyGeoTrex", "No request row");
            string lang = Str(r, "Language", "en-us");
            string trex = Str(r, "TrexMainGUID"), item = Str(r, "TrexMainItemsGUID");
            if (trex.Length == 0 && item.Length == 0) return Error("MyGeoTrex", "No TrexMainGUID given");
            DataTable t;
            string dataType = Str(r, "DataType").ToUpperInvariant();
            if (dataType.Length > 0)
            {
                // The wrapper's call: TREXMAINITEMSDESC gives the long description and font of the stop(s).
                t = Items(trex, item, lang);
                if (dataType == "TREXMAINITEMSDESC")
                {
                    var keep = new HashSet<string> { "GUID", "TrexMainGUID", "DescriptionShort", "DescriptionLong", "FontName", "FontSize", "FontStyle", "FontColor" };
                    foreach (DataColumn c in t.Columns.Cast<DataColumn>().ToList()) if (!keep.Contains(c.ColumnName)) t.Columns.Remove(c);
                }
                return Reply(t, "MyGeoTrex_Trex_Main_Items");
            }
            string mode = Str(r, "Mode", "BASEITEMINFO").ToUpperInvariant();
            t = Items(trex, item, lang);
            string[] keepCols = null;
            switch (mode)
            {
                case "BASEITEMINFO":
                    // Base only: the images are asked for one by one (EvveNixGetTrexMedia).
                    if (Num(r, "BaseOnly") != 0) foreach (DataRow x in t.Rows) x["IconImage"] = x["SplashImage"] = DBNull.Value;
                    break;
                case "THUMBNAIL": keepCols = new[] { "GUID", "IconImage" }; break;
                case "FULLIMAGE": keepCols = new[] { "GUID", "BackgroundImage" }; break;
                case "LONGDESCRIPTION": keepCols = new[] { "GUID", "DescriptionLong", "FontName", "FontSize", "FontStyle", "FontColor" }; break;
                default: return Error("MyGeoTrex", "Unknown mode " + mode);
            }
            if (keepCols != null)
                foreach (DataColumn c in t.Columns.Cast<DataColumn>().ToList()) if (!keepCols.Contains(c.ColumnName)) t.Columns.Remove(c);
            if (mode == "FULLIMAGE")
            {
                // The client reads the misspelt column name.
                t.Columns.Add("BackroundImage", typeof(byte[]));
                foreach (DataRow x in t.Rows) x["BackroundImage"] = x["BackgroundImage"];
            }
            t.Columns.Add("Mode", typeof(string));
            foreach (DataRow x in t.Rows) x["Mode"] = mode;
            return Reply(t, "MyGeoTrex_Trex_Main_Items");
        }

        // ---------- events ----------

        static DataTable Events(string trexGuid, string lang)
        {
            DataTable s = Db.Query("SELECT * FROM MyGeoTrex_Trex_Main_Items_Events WHERE Active = 1 AND TrexMainGUID = @g COLLATE NOCASE", "@g", trexGuid);
            var rows = s.Rows.Cast<DataRow>().Where(x => x["Language"].ToString() == lang).ToList();
            if (rows.Count == 0) rows = s.Rows.Cast<DataRow>().Where(x => x["Language"].ToString() == "en-us").ToList();
            var dt = new DataTable("MyGeoTrex_Trex_Main_Items_Events");
            foreach (string c in new[] { "GUID", "TrexMainGUID", "TrexMainItemsGUID", "Language", "Description" }) dt.Columns.Add(c, typeof(string));
            foreach (string c in new[] { "StartDate", "EndDate", "TimeOfDay" }) dt.Columns.Add(c, typeof(DateTime));
            foreach (string c in new[] { "Duration", "Occurs", "DaysOfWeek", "Active", "DontNotify" }) dt.Columns.Add(c, typeof(int));
            dt.Columns.Add("ModifiedDate", typeof(string));
            foreach (DataRow x in rows)
            {
                DataRow o = dt.NewRow();
                foreach (string c in new[] { "GUID", "TrexMainGUID", "TrexMainItemsGUID", "Language", "Description", "ModifiedDate" }) o[c] = x[c].ToString();
                o["GUID"] = o["GUID"].ToString().ToUpperInvariant();
                o["TrexMainGUID"] = o["TrexMainGUID"].ToString().ToUpperInvariant();
                o["TrexMainItemsGUID"] = o["TrexMainItemsGUID"].ToString().ToUpperInvariant();
                o["StartDate"] = ParseDate(x["StartDate"]);
                o["EndDate"] = ParseDate(x["EndDate"]);
                o["TimeOfDay"] = ParseDate(x["TimeOfDay"]);
                foreach (string c in new[] { "Duration", "Occurs", "DaysOfWeek", "Active", "DontNotify" }) o[c] = Convert.ToInt32(x[c]);
                dt.Rows.Add(o);
            }
            return dt;
        }

        static DateTime ParseDate(object v)
        {
            if (v is DateTime) return (DateTime)v;
            DateTime d;
            return DateTime.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : new DateTime(1900, 1, 1);
        }

        public static DataSet MyGeoTrexGetEvents(DataSet ds)
        {
            DataRow r = Row(ds);
            string guid = Str(r, "GUID", Str(r, "TrexMainGUID"));
            return Reply(Events(guid, Str(r, "Language", "en-us")), "MyGeoTrex_Trex_Main_Items_Events");
        }

        // ---------- whole trexes ----------

        static readonly string[] ServerOnly = { "Featured" };

        static DataTable ForClient(DataTable t, string name)
        {
            foreach (string c in ServerOnly) if (t.Columns.Contains(c)) t.Columns.Remove(c);
            foreach (DataRow x in t.Rows)
                foreach (string c in new[] { "GUID", "TrexMainGUID", "TrexMainItemsGUID", "TrexMainItemsMediaGUID" })
                    if (t.Columns.Contains(c) && x[c] != DBNull.Value) x[c] = x[c].ToString().ToUpperInvariant();
            t.TableName = name;
            return t;
        }

        // Every table of one trex, rows as Added so the client saves them.
        static DataSet TrexComplete(string guid, string lang, bool ignoreLanguage)
        {
            var result = new DataSet("MyGeoTrex");
            string langWhere = ignoreLanguage ? "" : " AND Language = @l";
            result.Tables.Add(ForClient(Db.Query("SELECT * FROM MyGeoTrex_Trex_Main WHERE GUID = @g COLLATE NOCASE AND Active = 1", "@g", guid), "MyGeoTrex_Trex_Main"));
            DataTable d = ForClient(Db.Query("SELECT * FROM MyGeoTrex_Trex_Main_Descriptions WHERE TrexMainGUID = @g COLLATE NOCASE AND Active = 1" + langWhere, "@g", guid, "@l", lang), "MyGeoTrex_Trex_Main_Descriptions");
            result.Tables.Add(d);
            DataTable items = ForClient(Db.Query("SELECT * FROM MyGeoTrex_Trex_Main_Items WHERE TrexMainGUID = @g COLLATE NOCASE AND Active = 1 ORDER BY SortOrder", "@g", guid), "MyGeoTrex_Trex_Main_Items");
            if (result.Tables[0].Rows.Count > 0)
                foreach (DataRow x in items.Rows)
                    x["DistanceInMeters"] = Math.Round(Haversine(Convert.ToDouble(result.Tables[0].Rows[0]["GeoLat"]), Convert.ToDouble(result.Tables[0].Rows[0]["GeoLong"]),
                        Convert.ToDouble(x["GeoLat"]), Convert.ToDouble(x["GeoLong"])), 1);
            result.Tables.Add(items);
            DataTable id = ForClient(Db.Query("SELECT * FROM MyGeoTrex_Trex_Main_Items_Descriptions WHERE TrexMainGUID = @g COLLATE NOCASE AND Active = 1" + langWhere, "@g", guid, "@l", lang), "MyGeoTrex_Trex_Main_Items_Descriptions");
            result.Tables.Add(id);
            result.Tables.Add(ForClient(Db.Query("SELECT * FROM MyGeoTrex_Trex_Main_Items_Media WHERE TrexMainGUID = @g COLLATE NOCASE AND Active = 1", "@g", guid), "MyGeoTrex_Trex_Main_Items_Media"));
            result.Tables.Add(ForClient(Db.Query("SELECT * FROM MyGeoTrex_Trex_Main_Items_Media_Descriptions WHERE TrexMainGUID = @g COLLATE NOCASE AND Active = 1" + langWhere, "@g", guid, "@l", lang), "MyGeoTrex_Trex_Main_Items_Media_Descriptions"));
            result.Tables.Add(Events(guid, lang));
            // The saved copy plays offline: carry the sound and video bytes, and the sound's address on this server.
            foreach (DataTable t in new[] { d, id })
                foreach (DataRow x in t.Rows)
                {
                    if (x["MediaVideo"] == DBNull.Value) { byte[] b = MediaFile(x["MediaVideoFilename"]); if (b != null) x["MediaVideo"] = b; }
                    if (x["MediaSound"] == DBNull.Value) { byte[] b = MediaFile(x["MediaSoundFilename"]); if (b != null) x["MediaSound"] = b; }
                    x["MediaSoundFilename"] = MediaUrl(x["MediaSoundFilename"]);
                }
            return result;
        }

        public static DataSet MyGeoTrexGetTrexComplete(DataSet ds)
        {
            DataRow r = Row(ds);
            string guid = Str(r, "TrexMainGUID", Str(r, "GUID"));
            DataSet result = TrexComplete(guid, Str(r, "Language", "en-us"), Num(r, "IgnoreLanguage", 1) != 0);
            if (result.Tables[0].Rows.Count == 0) return Error("MyGeoTrex", "No trex " + guid);
            return result;
        }

        // The trex with its description columns (MyGeoTrexGetTrex, both wrapper overloads).
        public static DataSet MyGeoTrexGetTrex(DataSet ds)
        {
            DataRow r = Row(ds);
            string guid = Str(r, "GUID", Str(r, "TrexMainGUID"));
            DataTable t = TrexWithDescriptions(Str(r, "Language", "en-us"), Num(r, "IgnoreLanguage", 1) != 0, "M.GUID = @g COLLATE NOCASE AND M.Active = 1", "@g", guid);
            foreach (DataRow x in t.Rows) x["MediaSoundFilename"] = MediaUrl(x["MediaSoundFilename"]);
            return Reply(ForClient(t, "MyGeoTrex_Trex_Main"), "MyGeoTrex_Trex_Main");
        }

        // The signed-in user's trexes of one category (GetMyGeoTrex, GetMyGeoTrexMain).
        public static DataSet GetMyGeoTrex(DataSet ds)
        {
            DataRow r = Row(ds);
            string user = Str(r, "UserID"), code = Str(r, "Code");
            DataTable t = TrexWithDescriptions(Str(r, "Language", "en-us"), Num(r, "IgnoreLanguage", 1) != 0,
                "M.UserID = @u COLLATE NOCASE AND M.Active = 1 AND (@c = '' OR M.Code = @c)", "@u", user, "@c", code);
            foreach (DataRow x in t.Rows) x["MediaSoundFilename"] = MediaUrl(x["MediaSoundFilename"]);
            return Reply(ForClient(t, "MyGeoTrex_Trex_Main"), "MyGeoTrex_Trex_Main");
        }

        public static DataSet GetMyGeoTrexMain(DataSet ds) { return GetMyGeoTrex(ds); }

        // One of the user's trexes, all tables, for editing and sending back through MyGeoTrexCreateGeoTrexpedition.
        public static DataSet GetMyGeoTrexMainBase(DataSet ds)
        {
            DataRow r = Row(ds);
            string guid = Str(r, "TrexMainGUID");
            DataSet result = TrexComplete(guid, Str(r, "Language", "en-us"), Num(r, "IgnoreLanguage", 1) != 0);
            DataTable main = result.Tables[0];
            if (main.Rows.Count == 0) return Error("MyGeoTrex", "No trex " + guid);
            string user = Str(r, "UserID");
            if (user.Length > 0 && !string.Equals(main.Rows[0]["UserID"].ToString(), user, StringComparison.OrdinalIgnoreCase))
                return Error("MyGeoTrex", "Not your trex");
            return result;
        }

        static readonly string[] TrexTables = { "MyGeoTrex_Trex_Main", "MyGeoTrex_Trex_Main_Descriptions", "MyGeoTrex_Trex_Main_Items",
            "MyGeoTrex_Trex_Main_Items_Descriptions", "MyGeoTrex_Trex_Main_Items_Media", "MyGeoTrex_Trex_Main_Items_Media_Descriptions",
            "MyGeoTrex_Trex_Main_Items_Events" };

        // A trex created or edited on the device: each table sent is stored in the table of that name, the creator stamped.
        public static DataSet MyGeoTrexCreateGeoTrexpedition(DataSet ds)
        {
            string name = ds == null ? "MyGeoTrex" : ds.DataSetName;
            if (ds == null || ds.Tables.Count == 0) return Error(name, "Nothing to save");
            string userId = name.Contains("|") ? name.Substring(name.IndexOf('|') + 1) : "";
            object userName = userId.Length == 0 ? null : Db.Scalar("SELECT UserName FROM MyGeoTrex_Users WHERE UserID = @u COLLATE NOCASE", "@u", userId);
            int saved = 0;
            foreach (DataTable t in ds.Tables)
            {
                string table = TrexTables.FirstOrDefault(x => x.Equals(t.TableName.Split('|')[0].Replace("EvveNix_", "MyGeoTrex_"), StringComparison.OrdinalIgnoreCase));
                if (table == null) continue;
                foreach (DataRow row in t.Rows)
                {
                    if (row.RowState == DataRowState.Deleted) continue;
                    var extra = new Dictionary<string, object>();
                    if (table == "MyGeoTrex_Trex_Main" && userId.Length > 0)
                    {
                        object owner = Db.Scalar("SELECT UserID FROM MyGeoTrex_Trex_Main WHERE GUID = @g COLLATE NOCASE", "@g", Str(row, "GUID"));
                        if (owner != null && owner != DBNull.Value && owner.ToString().Length > 0 && !owner.ToString().Equals(userId, StringComparison.OrdinalIgnoreCase))
                            return Error(name, "Not your trex");
                        extra["UserID"] = userId;
                        if (userName != null) extra["CreatedBy"] = userName.ToString();
                    }
                    saved += Upsert(table, row, extra);
                }
            }
            var dt = new DataTable("Status");
            dt.Columns.Add("Status", typeof(string));
            dt.Columns.Add("RowsSaved", typeof(int));
            dt.Rows.Add("OK", saved);
            var result = new DataSet(name);
            result.Tables.Add(dt);
            return result;
        }

        // Marks the user's trex inactive.
        public static bool MyGeoTrexDeleteTrex(DataSet ds)
        {
            DataRow r = Row(ds);
            if (r == null) return false;
            string guid = Str(r, "TrexMainGUID", Str(r, "GUID"));
            string user = Str(r, "UserID");
            if (user.Length == 0 && ds.DataSetName.Contains("|")) user = ds.DataSetName.Substring(ds.DataSetName.IndexOf('|') + 1);
            return Db.Exec("UPDATE MyGeoTrex_Trex_Main SET Active = 0, ModifiedDate = @d WHERE GUID = @g COLLATE NOCASE AND (@u = '' OR UserID = @u COLLATE NOCASE)",
                "@d", SqlDate(DateTime.Now), "@g", guid, "@u", user) > 0;
        }

        // ---------- stats, ratings, friends, favourites ----------

        static readonly string[] StatsTables = { "MyGeoTrex_Users_Logs_TrexMain", "MyGeoTrex_Trex_Main_Users_Ratings", "MyGeoTrex_Users_Friends", "MyGeoTrex_Users_Favorites" };

        // Insert or update one row by GUID, columns matched by name (unknown columns are ignored).
        static int Upsert(string table, DataRow row, Dictionary<string, object> extra)
        {
            var cols = Db.Columns(table).Rows.Cast<DataRow>().Select(x => x["name"].ToString()).ToList();
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (DataColumn c in row.Table.Columns)
            {
                string col = cols.FirstOrDefault(x => x.Equals(c.ColumnName, StringComparison.OrdinalIgnoreCase));
                if (col == null || ServerOnly.Contains(col)) continue;
                object v = row[c];
                if (v is DateTime) v = ((DateTime)v).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                else if (v is bool) v = (bool)v ? 1 : 0;
                else if (v is Guid) v = v.ToString();
                if (v == DBNull.Value) continue;
                values[col] = v;
            }
            foreach (var kv in extra) if (cols.Contains(kv.Key)) values[kv.Key] = kv.Value;
            if (!values.ContainsKey("GUID") || values["GUID"].ToString().Length == 0) values["GUID"] = Guid.NewGuid().ToString().ToUpperInvariant();
            if (!values.ContainsKey("ModifiedDate")) values["ModifiedDate"] = SqlDate(DateTime.Now).Replace(' ', 'T');
            var names = values.Keys.ToList();
            var args = new List<object>();
            for (int i = 0; i < names.Count; i++) { args.Add("@p" + i); args.Add(values[names[i]]); }
            string sql = "INSERT INTO " + table + " (" + string.Join(", ", names.Select(n => "[" + n + "]")) + ") VALUES (" +
                string.Join(", ", names.Select((n, i) => "@p" + i)) + ") ON CONFLICT(GUID) DO UPDATE SET " +
                string.Join(", ", names.Where(n => n != "GUID").Select(n => "[" + n + "] = excluded.[" + n + "]"));
            return Db.Exec(sql, args.ToArray());
        }

        static DataSet UpdateStats(DataSet ds)
        {
            if (ds == null || ds.Tables.Count == 0) return Error("MyGeoTrex", "Nothing to store");
            int saved = 0;
            var rated = new HashSet<string>();
            foreach (DataTable t in ds.Tables)
            {
                string n = t.TableName.Split('|')[0].Trim();
                if (n.StartsWith("EvveNix_", StringComparison.OrdinalIgnoreCase)) n = "MyGeoTrex_" + n.Substring(8);
                string table = StatsTables.FirstOrDefault(x => x.Equals(n, StringComparison.OrdinalIgnoreCase));
                if (table == null) return Error("MyGeoTrex", "Unknown table " + t.TableName);
                foreach (DataRow row in t.Rows)
                {
                    if (row.RowState == DataRowState.Deleted) continue;
                    saved += Upsert(table, row, new Dictionary<string, object>());
                    if (table == "MyGeoTrex_Trex_Main_Users_Ratings") rated.Add(Str(row, "TrexMainGUID"));
                }
            }
            // A trex's rating is the average of its active ratings (abuse reports excluded).
            foreach (string g in rated)
                Db.Exec("UPDATE MyGeoTrex_Trex_Main SET Rating = IFNULL((SELECT AVG(Rating) FROM MyGeoTrex_Trex_Main_Users_Ratings " +
                        "WHERE TrexMainGUID = @g COLLATE NOCASE AND Active = 1 AND RatingType = 0), 0) WHERE GUID = @g COLLATE NOCASE", "@g", g);
            var dt = new DataTable("UpdateStats");
            dt.Columns.Add("Status", typeof(string));
            dt.Columns.Add("RowsSaved", typeof(int));
            dt.Rows.Add("OK", saved);
            return Reply(dt, "UpdateStats");
        }

        public static DataSet MyGeoTrexUpdateStats(DataSet ds) { return UpdateStats(ds); }
        public static DataSet EvveNixUpdateStats(DataSet ds) { return UpdateStats(ds); }

        public static DataSet EvveNixGetUserRatings(DataSet ds)
        {
            DataRow r = Row(ds);
            string guid = Str(r, "TrexMainGUID", Str(r, "GUID"));
            DataTable t = Db.Query("SELECT GUID, TrexMainGUID, UserID, Rating, Comments, CreatedBy, CreatedDate FROM MyGeoTrex_Trex_Main_Users_Ratings " +
                "WHERE TrexMainGUID = @g COLLATE NOCASE AND Active = 1 AND RatingType = 0 ORDER BY datetime(CreatedDate) DESC", "@g", guid);
            return Reply(t, "UserRatings");
        }

        // Users whose names match the pattern, other than the caller, with the caller's friend row with each.
        public static DataSet GetUserList(DataSet ds)
        {
            try
            {
                DataRow r = Row(ds);
                string caller = Str(r, "UserID");
                string pattern = Str(r, "UserToList", "%");
                string callerId = UserIdOf(caller) ?? caller;
                DataTable users = Db.Query("SELECT U.UserID, U.UserName, (SELECT COUNT(*) FROM MyGeoTrex_Trex_Main M WHERE M.Active = 1 AND M.UserID = U.UserID) AS TrexCount " +
                    "FROM MyGeoTrex_Users U WHERE U.Active = 1 AND U.UserName LIKE @p AND U.UserName <> @c COLLATE NOCASE ORDER BY U.UserName", "@p", pattern, "@c", caller);
                var dt = new DataTable("UserList");
                dt.Columns.Add("UserName", typeof(string));
                dt.Columns.Add("TrexCount", typeof(int));
                dt.Columns.Add("FriendStatus", typeof(int));
                dt.Columns.Add("FriendType", typeof(int));
                dt.Columns.Add("OrigUserID", typeof(string));
                dt.Columns.Add("OrigFriendUserName", typeof(string));
                dt.Columns.Add("OrigGUID", typeof(string));
                foreach (DataRow u in users.Rows)
                {
                    string name = u["UserName"].ToString();
                    DataTable f = Db.Query("SELECT GUID, State FROM MyGeoTrex_Users_Friends WHERE UserID = @u COLLATE NOCASE AND FriendUserName = @n COLLATE NOCASE " +
                        "AND Active = 1 ORDER BY datetime(ModifiedDate) DESC LIMIT 1", "@u", callerId, "@n", name);
                    int state = f.Rows.Count == 0 ? 5 : Convert.ToInt32(f.Rows[0]["State"]);
                    if (state < 0) state = 5;   // unfriended: not a friend any more
                    // FriendType orders the list: rows the caller has a friend state with first, then the rest.
                    dt.Rows.Add(name, Convert.ToInt32(u["TrexCount"]), state, state == 5 ? 1 : 0, callerId, name, f.Rows.Count == 0 ? "" : f.Rows[0]["GUID"].ToString());
                }
                return Reply(dt, "UserList");
            }
            catch (Exception e)
            {
                Log(e);
                return Error("error", e.Message);
            }
        }

        public static DataSet MyGeoTrexGetFavorites(DataSet ds)
        {
            DataRow r = Row(ds);
            string user = Str(r, "UserID");
            DataTable t = Db.Query("SELECT F.GUID, F.UserID, F.TrexMainGUID, D.DescriptionShort, M.Code FROM MyGeoTrex_Users_Favorites F " +
                "JOIN MyGeoTrex_Trex_Main M ON M.GUID = F.TrexMainGUID LEFT JOIN MyGeoTrex_Trex_Main_Descriptions D ON D.TrexMainGUID = M.GUID AND D.Language = @l " +
                "WHERE F.UserID = @u COLLATE NOCASE AND F.Active = 1 AND M.Active = 1", "@u", user, "@l", Str(r, "Language", "en-us"));
            return Reply(t, "Favorites");
        }

        public static DataSet MyGeoTrexUpdateFavorites(DataSet ds)
        {
            if (ds == null || ds.Tables.Count == 0) return Error("MyGeoTrex", "Nothing to store");
            int saved = 0;
            foreach (DataRow row in ds.Tables[0].Rows)
                if (row.RowState != DataRowState.Deleted) saved += Upsert("MyGeoTrex_Users_Favorites", row, new Dictionary<string, object>());
            var dt = new DataTable("Favorites");
            dt.Columns.Add("Status", typeof(string));
            dt.Columns.Add("RowsSaved", typeof(int));
            dt.Rows.Add("OK", saved);
            return Reply(dt, "Favorites");
        }
    }
}
