// Stand-in for the app's backend: what each web method does, computed from the server database and the request.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;

namespace EvveNix.Server
{
    public static partial class Logic
    {
        // ---------- sign-in and accounts ----------

        public static DataSet GetLogin(DataSet ds)
        {
            DataRow r = Row(ds);
            // The client's reachability probe sends nothing: answer at once.
            if (r == null || !Has(r, "UserName")) return Error("MyGeoTrex", "No user name given");
            DataTable u = Db.Query("SELECT UserID, UserName FROM MyGeoTrex_Users WHERE UserName = @n AND Password = @p AND Active = 1",
                "@n", Str(r, "UserName"), "@p", Str(r, "Password"));
            if (u.Rows.Count == 0) return Error("MyGeoTrex", "Login failed");
            Db.Exec("UPDATE MyGeoTrex_Users SET LastLoginDate = @d, DeviceID = @dev WHERE UserID = @id",
                "@d", SqlDate(DateTime.Now), "@dev", Str(r, "DeviceID"), "@id", u.Rows[0]["UserID"]);
            return Reply(u, "Login");
        }

        static DataSet Status(string status, string userId)
        {
            var dt = new DataTable();
            dt.Columns.Add("Status", typeof(string));
            dt.Columns.Add("UserID", typeof(string));
            dt.Rows.Add(status, userId);
            return Reply(dt, "Status");
        }

        public static DataSet ValidateUser(DataSet ds)
        {
            string name = Str(Row(ds), "Username").Trim();
            if (name.Length == 0) return Status("A user name is required", "");
            object n = Db.Scalar("SELECT COUNT(*) FROM MyGeoTrex_Users WHERE UserName = @n", "@n", name);
            return Status(Convert.ToInt64(n) == 0 ? "OK" : "User name already taken", "");
        }

        public static DataSet CreateAccount(DataSet ds)
        {
            DataRow r = Row(ds);
            if (r == null) return Status("No account data sent", "");
            string name = Str(r, "Username").Trim();
            if (name.Length == 0) return Status("A user name is required", "");
            if (Str(r, "Email").Trim().Length == 0) return Status("An e-mail address is required", "");
            if (Str(r, "Password").Length == 0) return Status("A password is required", "");
            if (Convert.ToInt64(Db.Scalar("SELECT COUNT(*) FROM MyGeoTrex_Users WHERE UserName = @n", "@n", name)) != 0)
                return Status("The user name " + name + " is already taken", "");
            Guid g;
            string id = Guid.TryParse(Str(r, "UserID"), out g) && g != Guid.Empty ? g.ToString().ToUpperInvariant() : Guid.NewGuid().ToString().ToUpperInvariant();
            if (Convert.ToInt64(Db.Scalar("SELECT COUNT(*) FROM MyGeoTrex_Users WHERE UserID = @id", "@id", id)) != 0)
                id = Guid.NewGuid().ToString().ToUpperInvariant();
            string now = SqlDate(DateTime.Now);
            Db.Exec("INSERT INTO MyGeoTrex_Users (UserID, UserName, Password, Email, FirstName, LastName, City, State, Country, PostalCode, Birthday, Sex, " +
                    "Language, DeviceType, ShowFullName, ShowAge, ShowCityStateCountry, ShowUserName, ShowSex, AdvancedMode, ProximityInMeters, Metric, " +
                    "CreatedDate, CreatedBy, ModifiedDate, ModifiedBy) VALUES (@id, @n, @p, @e, @fn, @ln, @c, @s, @co, @pc, @b, @sex, @lang, @dt, " +
                    "@sfn, @sa, @scsc, @su, @ss, @am, @prox, @m, @now, @n, @now, @n)",
                "@id", id, "@n", name, "@p", Str(r, "Password"), "@e", Str(r, "Email").Trim(), "@fn", Str(r, "FirstName"), "@ln", Str(r, "LastName"),
                "@c", Str(r, "City"), "@s", Str(r, "State"), "@co", Str(r, "Country"), "@pc", Str(r, "PostalCode"), "@b", Str(r, "Birthday"),
                "@sex", Str(r, "Sex"), "@lang", Str(r, "Language", "en-us"), "@dt", Str(r, "DeviceType"), "@sfn", Str(r, "ShowFullName", "0"),
                "@sa", Str(r, "ShowAge", "0"), "@scsc", Str(r, "ShowCityStateCountry", "0"), "@su", Str(r, "ShowUserName", "1"),
                "@ss", Str(r, "ShowSex", "0"), "@am", (int)Num(r, "AdvancedMode"), "@prox", Num(r, "ProximityInMeters", 804672),
                "@m", (int)Num(r, "Metric"), "@now", now);
            return Status("OK", id);
        }

        static string UserIdOf(string userName)
        {
            object o = Db.Scalar("SELECT UserID FROM MyGeoTrex_Users WHERE UserName = @n", "@n", userName ?? "");
            return o == null || o == DBNull.Value ? null : o.ToString();
        }

        // ---------- codes and categories ----------

        static string LanguageOf(DataSet ds, DataRow r)
        {
            string lang = Str(r, "Language");
            if (lang.Length == 0 && Table(ds) != null) lang = Table(ds).TableName.Split('|')[0];
            return lang.Length == 0 ? "en-us" : lang;
        }

        public static DataSet MyGeoTrexGetBaseCodes(DataSet ds)
        {
            DataRow r = Row(ds);
            if (r == null) return Error("MyGeoTrex", "No request table");
            // The request table is named after the language.
            string lang = Table(ds).TableName.Split('|')[0];
            if (Has(r, "Language")) lang = Str(r, "Language");
            DateTime old = new DateTime(1900, 1, 1);
            string d1 = SqlDate(Date(r, "CodesModifiedDate", old)), d2 = SqlDate(Date(r, "CodesDescModifiedDate", old));
            var result = new DataSet("MyGeoTrex");
            DataTable codes = Db.Query("SELECT * FROM MyGeoTrex_Codes WHERE datetime(ModifiedDate) > datetime(@d) ORDER BY CodeType, Code", "@d", d1);
            codes.TableName = "MyGeoTrex_Codes";
            DataTable descs = Db.Query("SELECT * FROM MyGeoTrex_Codes_Descriptions WHERE Language = @l AND datetime(ModifiedDate) > datetime(@d)",
                "@l", lang, "@d", d2);
            descs.TableName = "MyGeoTrex_Codes_Descriptions";
            result.Tables.Add(codes);
            result.Tables.Add(descs);
            return result;
        }

        // Codes of one type with their description in the language asked (en-us when it has none).
        static DataTable CodesOf(string codeType, string lang)
        {
            return Db.Query("SELECT C.GUID, C.Code, C.CodeType, D.Language, D.Description, D.PeopleOnTrexDescription FROM MyGeoTrex_Codes C " +
                "JOIN MyGeoTrex_Codes_Descriptions D ON D.GUID = (SELECT D2.GUID FROM MyGeoTrex_Codes_Descriptions D2 WHERE D2.CodeGUID = C.GUID " +
                "AND D2.Active = 1 AND D2.Language IN (@l, 'en-us') ORDER BY D2.Language = @l DESC LIMIT 1) " +
                "WHERE C.CodeType = @t AND C.Active = 1 ORDER BY C.Code", "@t", codeType, "@l", lang);
        }

        public static DataSet MyGeoTrexGetTrexTypes(DataSet ds)
        {
            DataRow r = Row(ds);
            string lang = LanguageOf(ds, r);
            string type = Str(r, "CodeType", "TREXTYPE");
            if (type.Length == 0) type = "TREXTYPE";
            double lat = Num(r, "GeoLat"), lng = Num(r, "GeoLong");
            double within = Num(r, "UserDefaultDistance", 10000000);
            DataTable codes = CodesOf(type, lang);
            DataTable trex = Db.Query("SELECT Code, GeoLat, GeoLong FROM MyGeoTrex_Trex_Main WHERE Active = 1");
            var dt = new DataTable("TrexTypes");
            dt.Columns.Add("GUID", typeof(string));
            dt.Columns.Add("Code", typeof(string));
            dt.Columns.Add("CodeType", typeof(string));
            dt.Columns.Add("Language", typeof(string));
            dt.Columns.Add("Description", typeof(string));
            dt.Columns.Add("PeopleOnTrexDescription", typeof(string));
            dt.Columns.Add("Quantity", typeof(int));
            dt.Columns.Add("QuantityInProximity", typeof(int));
            foreach (DataRow c in codes.Rows)
            {
                string code = c["Code"].ToString();
                int qty = 0, near = 0;
                foreach (DataRow t in trex.Rows)
                {
                    if (t["Code"].ToString() != code) continue;
                    qty++;
                    if (Haversine(lat, lng, Convert.ToDouble(t["GeoLat"]), Convert.ToDouble(t["GeoLong"])) <= within) near++;
                }
                dt.Rows.Add(c["GUID"], code, c["CodeType"], c["Language"], c["Description"], c["PeopleOnTrexDescription"], qty, near);
            }
            return Reply(dt, "TrexTypes");
        }


        public static DataSet MyGeoTrexGetTrexCodes(DataSet ds)
        {
            DataRow r = Row(ds);
            string type = Str(r, "CodeType", "TREXTYPE");
            return Reply(CodesOf(type.Length == 0 ? "TREXTYPE" : type, LanguageOf(ds, r)), "TrexCodes");
        }

        // ---------- listings ----------

        static string MediaBase()
        {
            try
            {
                Uri u = HttpContext.Current.Request.Url;
                return "http://" + u.Host + ":" + u.Port + "/media/";
            }
            catch { return "/media/"; }
        }

        static string MediaUrl(object fileName)
        {
            string f = fileName == null || fileName == DBNull.Value ? "" : fileName.ToString();
            if (f.Length == 0 || f.Contains("://")) return f;
            return MediaBase() + Uri.EscapeDataString(f);
        }

        // Trexes with their description in the language asked (any language when none and IgnoreLanguage).
        static DataTable TrexWithDescriptions(string lang, bool ignoreLanguage, string where, params object[] args)
        {
            var a = new List<object>(args) { "@lang", lang };
            return Db.Query("SELECT M.*, D.DescriptionShort, D.DescriptionLong, D.HasMediaSound, D.MediaSoundType, D.MediaSoundFilename, " +
                "D.HasMediaVideo, D.MediaVideoType, D.MediaVideoFilename, D.Language FROM MyGeoTrex_Trex_Main M " +
                "JOIN MyGeoTrex_Trex_Main_Descriptions D ON D.GUID = (SELECT D2.GUID FROM MyGeoTrex_Trex_Main_Descriptions D2 " +
                "WHERE D2.TrexMainGUID = M.GUID AND D2.Active = 1" + (ignoreLanguage ? "" : " AND D2.Language = @lang") +
                " ORDER BY D2.Language = @lang DESC LIMIT 1) WHERE " + where, a.ToArray());
        }

        static readonly string[] ListingText = { "GUID", "Code", "DescriptionShort", "DescriptionLong", "CreatedBy", "City", "State", "PostalCode",
            "Country", "UserDef1", "UserDef2", "UserDef3", "UserDef4", "UserDef5", "UserDef6", "UserDef7", "UserDef8", "MediaSoundFilename",
            "MediaVideoFilename", "MapPinColor", "PhoneNumber", "Website", "SponsorName", "CopyrightINfo", "UserID", "CreatedDate", "ModifiedDate" };
        static readonly string[] ListingInt = { "IsLocal", "IsFavorite", "IsCompleted", "HasThumbNail", "HasSplashImage", "BlockAds", "HasMediaSound", "HasMediaVideo",
            "Featured", "Active", "RowIndex" };

        static DataTable NewListing(string name)
        {
            var dt = new DataTable(name);
            foreach (string c in ListingText) dt.Columns.Add(c, typeof(string));
            foreach (string c in ListingInt) dt.Columns.Add(c, typeof(int));
            foreach (string c in new[] { "GeoLat", "GeoLong", "DistanceInMeters", "DistanceGrouping", "Rating" }) dt.Columns.Add(c, typeof(double));
            dt.Columns.Add("ThumbNail", typeof(byte[]));
            return dt;
        }

        static bool Given(string v) { return !string.IsNullOrEmpty(v) && v.Trim('%').Length > 0; }

        static string Pattern(string v) { return v.Contains("%") || v.Contains("_") ? v : "%" + v + "%"; }

        // The listing query shared by the proximity, by-user and close-by methods.
        static DataTable Listing(DataRow r, string tableName, bool forceUserOnly)
        {
            string lang = Str(r, "Language", "en-us");
            bool ignoreLanguage = Num(r, "IgnoreLanguage", 1) != 0;
            double lat = Num(r, "GeoLat"), lng = Num(r, "GeoLong");
            double proximity = Num(r, "Proximity", 0);
            bool userOnly = forceUserOnly || Num(r, "UserOnly") != 0;
            bool featured = Num(r, "Featured") != 0;
            string userId = Str(r, "UserID");
            int howMany = (int)Num(r, "HowMany", 20);
            int rowIndex = (int)Num(r, "RowIndex", 0);

            var where = new List<string> { "M.Active = 1" };
            var args = new List<object>();
            var codes = Str(r, "Codes").Split(',').Select(c => c.Trim().Trim('\'').Trim()).Where(c => c.Length > 0).ToList();
            if (codes.Count > 0)
            {
                var names = new List<string>();
                for (int i = 0; i < codes.Count; i++) { names.Add("@code" + i); args.Add("@code" + i); args.Add(codes[i]); }
                where.Add("M.Code IN (" + string.Join(",", names) + ")");
            }
            string[,] criteria = { { "Description", "D.DescriptionShort" }, { "City", "M.City" }, { "State", "M.State" },
                { "PostalCode", "M.PostalCode" }, { "Country", "M.Country" } };
            for (int i = 0; i < criteria.GetLength(0); i++)
            {
                string v = Str(r, criteria[i, 0]);
                if (!Given(v)) continue;
                where.Add(criteria[i, 1] + " LIKE @" + criteria[i, 0]);
                args.Add("@" + criteria[i, 0]); args.Add(Pattern(v));
            }
            string createdBy = Str(r, "CreatedBy");
            if (userOnly)
            {
                // The caller's own trexes, by user name when sent, else by user id.
                if (Given(createdBy)) { where.Add("M.CreatedBy = @cb COLLATE NOCASE"); args.Add("@cb"); args.Add(createdBy); }
                else { where.Add("M.UserID = @uid"); args.Add("@uid"); args.Add(userId); }
            }
            else if (Given(createdBy)) { where.Add("M.CreatedBy LIKE @cb"); args.Add("@cb"); args.Add(Pattern(createdBy)); }
            if (featured) where.Add("M.Featured = 1");

            DataTable rows = TrexWithDescriptions(lang, ignoreLanguage, string.Join(" AND ", where), args.ToArray());
            var favs = new HashSet<string>(Db.Query("SELECT TrexMainGUID FROM MyGeoTrex_Users_Favorites WHERE UserID = @u AND Active = 1", "@u", userId)
                .Rows.Cast<DataRow>().Select(x => x[0].ToString().ToUpperInvariant()));

            DataTable dt = NewListing(tableName);
            foreach (DataRow s in rows.Rows)
            {
                double d = Haversine(lat, lng, Convert.ToDouble(s["GeoLat"]), Convert.ToDouble(s["GeoLong"]));
                // The user's own list is not limited by distance (the app sends 0,0 for it).
                if (!userOnly && proximity > 0 && d > proximity) continue;
                DataRow o = dt.NewRow();
                foreach (DataColumn c in dt.Columns)
                    if (rows.Columns.Contains(c.ColumnName) && c.ColumnName != "ThumbNail")
                        o[c] = s[c.ColumnName] == DBNull.Value ? DBNull.Value : Convert.ChangeType(s[c.ColumnName], c.DataType);
                o["GUID"] = s["GUID"].ToString().ToUpperInvariant();
                o["MediaSoundFilename"] = MediaUrl(s["MediaSoundFilename"]);
                o["DistanceInMeters"] = Math.Round(d, 1);
                o["DistanceGrouping"] = Math.Round(d);
                o["IsLocal"] = 0;
                o["IsFavorite"] = favs.Contains(o["GUID"].ToString()) ? 1 : 0;
                dt.Rows.Add(o);
            }

            // Order as asked (column names, optional ASC/DESC); "RowIndex" and unknown names mean nearest first.
            var order = new List<string>();
            foreach (string part in (Str(r, "RowIndexOrderBy") + "," + Str(r, "SortOrder")).Split(','))
            {
                string[] w = part.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (w.Length == 0 || !dt.Columns.Contains(w[0]) || w[0].Equals("RowIndex", StringComparison.OrdinalIgnoreCase)) continue;
                string dir = w.Length > 1 && w[1].Equals("DESC", StringComparison.OrdinalIgnoreCase) ? " DESC" : "";
                if (!order.Any(x => x.StartsWith("[" + w[0] + "]", StringComparison.OrdinalIgnoreCase))) order.Add("[" + w[0] + "]" + dir);
            }
            order.Add("DistanceInMeters");
            order.Add("GUID");
            var view = new DataView(dt) { Sort = string.Join(", ", order) };
            DataTable sorted = view.ToTable(tableName);

            // Paging: RowIndex 0 or 1 is the first row; the app asks for the next page with rows loaded + 1.
            int skip = Math.Max(0, rowIndex - 1);
            DataTable page = sorted.Clone();
            for (int i = skip; i < sorted.Rows.Count && (howMany <= 0 || i < skip + howMany); i++)
            {
                page.ImportRow(sorted.Rows[i]);
                page.Rows[page.Rows.Count - 1]["RowIndex"] = i + 1;
            }
            return page;
        }

        public static DataSet MyGeoTrexGetTrexInProximity(DataSet ds) { return Proximity(ds, "TrexMainInProximity"); }

        /// <summary>The listing around the request's point, in a table of the name the caller checks.</summary>
        static DataSet Proximity(DataSet ds, string table)
        {
            DataRow r = Row(ds);
            if (r == null) return Error("MyGeoTrex", "No request row");
            string bad = BadPoint(r);
            if (bad != null) return Error("MyGeoTrex", bad);
            return Reply(Listing(r, table, false), table);
        }

        static string BadPoint(DataRow r)
        {
            double d;
            foreach (string c in new[] { "GeoLat", "GeoLong" })
                if (!double.TryParse(Str(r, c, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d))
                    return c + " is missing or not a number";
            return null;
        }

        public static DataSet EvveNixGetTrexInProximity(DataSet ds) { return MyGeoTrexGetTrexInProximity(ds); }

        public static DataSet MyGeoTrexGetMyGeoTrexByUser(DataSet ds)
        {
            DataRow r = Row(ds);
            if (r == null) return Error("MyGeoTrex", "No request row");
            return Reply(Listing(r, "TrexMainInProximity", true), "TrexMainInProximity");
        }

        public static DataSet MyGeoTrexCloseBy(DataSet ds) { return Proximity(ds, "TrexCloseBy"); }

        // ---------- thumbnails and media ----------

        static string ServerTable(string name)
        {
            string n = (name ?? "").Split('|')[0].Trim();
            if (n.StartsWith("EvveNix_", StringComparison.OrdinalIgnoreCase)) n = "MyGeoTrex_" + n.Substring(8);
            foreach (string t in new[] { "MyGeoTrex_Trex_Main", "MyGeoTrex_Trex_Main_Items", "MyGeoTrex_Trex_Main_Items_Media" })
                if (t.Equals(n, StringComparison.OrdinalIgnoreCase)) return t;
            return null;
        }

        static DataSet ThumbNails(DataSet ds, string dsName)
        {
            DataRow r = Row(ds);
            string asked = Str(r, "TableName", "MyGeoTrex_Trex_Main");
            string table = ServerTable(asked);
            string guid = Str(r, "GUID");
            if (table == null) return Error(dsName, "Unknown table " + asked);
            DataTable t = Db.Query("SELECT ThumbNail FROM " + table + " WHERE GUID = @g COLLATE NOCASE", "@g", guid);
            if (t.Rows.Count == 0) return Error(dsName, "No thumbnail for " + guid);
            var dt = new DataTable(asked);
            dt.Columns.Add("GUID", typeof(string));
            dt.Columns.Add("ThumbNail", typeof(byte[]));
            dt.Rows.Add(guid, t.Rows[0]["ThumbNail"]);
            var result = new DataSet("MyGeoTrex");
            result.Tables.Add(dt);
            return result;
        }

        public static DataSet EvveNixGetThumbNails(DataSet ds) { return ThumbNails(ds, "MyGeoTrex"); }
        public static DataSet MyGeoTrexGetThumbNails(DataSet ds) { return ThumbNails(ds, "MyGeoTrex"); }

        static byte[] MediaFile(object fileName)
        {
            string f = fileName == null || fileName == DBNull.Value ? "" : Path.GetFileName(fileName.ToString());
            string path = Path.Combine(Db.MediaDir, f);
            return f.Length > 0 && File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        // MyGeoTrex proxy: the trex's splash image (MediaType TREXMAIN, async caller), or the trex row / its stops'
        // media / their descriptions (the wrapper's TrexMain, TrexMainItemsMedia, TrexMainItemsMediaDescription).
        public static DataSet MyGeoTrexGetTrexMedia(DataSet ds)
        {
            try
            {
                DataRow r = Row(ds);
                string guid = Str(r, "GUID");
                string type = Str(r, "MediaType", "TREXMAIN").ToUpperInvariant();
                DataTable dt;
                if (type == "TREXMAINITEMSMEDIA")
                    dt = Db.Query("SELECT * FROM MyGeoTrex_Trex_Main_Items_Media WHERE Active = 1 AND (TrexMainGUID = @g COLLATE NOCASE OR TrexMainItemsGUID = @g COLLATE NOCASE) ORDER BY SortOrder", "@g", guid);
                else if (type == "TREXMAINITEMSMEDIADESCRIPTION")
                    dt = Db.Query("SELECT * FROM MyGeoTrex_Trex_Main_Items_Media_Descriptions WHERE Active = 1 AND (TrexMainGUID = @g COLLATE NOCASE OR TrexMainItemsMediaGUID = @g COLLATE NOCASE) AND Language IN (@l, 'en-us')", "@g", guid, "@l", Str(r, "Language", "en-us"));
                else
                    dt = Db.Query("SELECT GUID, SplashImage, ThumbNail, HasSplashImage, HasThumbNail FROM MyGeoTrex_Trex_Main WHERE GUID = @g COLLATE NOCASE", "@g", guid);
                if (dt.Rows.Count == 0 && type != "TREXMAINITEMSMEDIA" && type != "TREXMAINITEMSMEDIADESCRIPTION")
                    return Errors("No media for " + guid);
                string name = type == "TREXMAINITEMSMEDIA" ? "MyGeoTrex_Trex_Main_Items_Media"
                    : type == "TREXMAINITEMSMEDIADESCRIPTION" ? "MyGeoTrex_Trex_Main_Items_Media_Descriptions" : "MyGeoTrex_Trex_Main";
                return Reply(dt, name);
            }
            catch (Exception e) { Log(e); return Errors(e.Message); }
        }

        // This caller looks for a table named "Errors".
        static DataSet Errors(string message)
        {
            DataSet ds = Error("MyGeoTrex", message);
            ds.Tables[0].TableName = "Errors";
            return ds;
        }

        // EvveNix proxy: one image or sound of a stop (or trex) by MediaType, or every media row of a stop.
        public static DataSet EvveNixGetTrexMedia(DataSet ds)
        {
            DataRow r = Row(ds);
            string guid = Str(r, "GUID");
            string type = Str(r, "MediaType").ToUpperInvariant();
            if (type == "TREXMAINITEMSMEDIANDMEDIA" || type == "BASEINFO")
            {
                DataTable all = Db.Query("SELECT * FROM MyGeoTrex_Trex_Main_Items_Media WHERE Active = 1 AND TrexMainItemsGUID = @g COLLATE NOCASE ORDER BY SortOrder", "@g", guid);
                if (all.Rows.Count == 0) return Error("MyGeoTrex", "No media for " + guid);
                return Reply(all, "TrexMainMedia");
            }
            var dt = new DataTable("TrexMainMedia");
            dt.Columns.Add("GUID", typeof(string));
            dt.Columns.Add("MediaType", typeof(string));
            foreach (string c in new[] { "IconImage", "SplashImage", "ThumbNail", "BackgroundImage", "MediaImage", "MediaSound" })
                dt.Columns.Add(c, typeof(byte[]));
            dt.Columns.Add("MediaImageType", typeof(string));
            dt.Columns.Add("MediaSoundType", typeof(string));
            DataRow o = dt.NewRow();
            o["GUID"] = guid;
            o["MediaType"] = type;
            DataTable item = Db.Query("SELECT I.IconImage, I.SplashImage, I.ThumbNail, I.BackgroundImage, D.MediaSound, D.MediaSoundType, D.MediaSoundFilename " +
                "FROM MyGeoTrex_Trex_Main_Items I LEFT JOIN MyGeoTrex_Trex_Main_Items_Descriptions D ON D.TrexMainItemsGUID = I.GUID AND D.Active = 1 " +
                "WHERE I.GUID = @g COLLATE NOCASE", "@g", guid);
            if (item.Rows.Count == 0)
                item = Db.Query("SELECT M.ThumbNail AS IconImage, M.SplashImage, M.ThumbNail, M.SplashImage AS BackgroundImage, D.MediaSound, D.MediaSoundType, D.MediaSoundFilename " +
                    "FROM MyGeoTrex_Trex_Main M LEFT JOIN MyGeoTrex_Trex_Main_Descriptions D ON D.TrexMainGUID = M.GUID AND D.Active = 1 WHERE M.GUID = @g COLLATE NOCASE", "@g", guid);
            if (item.Rows.Count == 0) return Error("MyGeoTrex", "No media for " + guid);
            DataRow s = item.Rows[0];
            switch (type)
            {
                case "ITEMSTHUMBNAIL": o["IconImage"] = s["IconImage"]; break;
                case "ITEMSSPLASH": o["SplashImage"] = s["SplashImage"]; break;
                case "THUMBNAIL": o["ThumbNail"] = s["ThumbNail"]; break;
                case "ITEMSBACKGROUND": o["BackgroundImage"] = s["BackgroundImage"]; break;
                case "SOUND":
                    o["MediaSound"] = s["MediaSound"] != DBNull.Value ? s["MediaSound"] : (object)MediaFile(s["MediaSoundFilename"]) ?? DBNull.Value;
                    o["MediaSoundType"] = s["MediaSoundType"];
                    break;
                case "FULLIMAGE":
                    DataTable m = Db.Query("SELECT MediaImage, MediaImageType FROM MyGeoTrex_Trex_Main_Items_Media WHERE Active = 1 AND (TrexMainItemsGUID = @g COLLATE NOCASE OR GUID = @g COLLATE NOCASE) ORDER BY SortOrder LIMIT 1", "@g", guid);
                    if (m.Rows.Count > 0) { o["MediaImage"] = m.Rows[0]["MediaImage"]; o["MediaImageType"] = m.Rows[0]["MediaImageType"]; }
                    break;
                default: return Error("MyGeoTrex", "Unknown media type " + type);
            }
            dt.Rows.Add(o);
            return Reply(dt, "TrexMainMedia");
        }

        // The video (MediaType MediaVideo) or sound of a trex or stop, as bytes.
        public static byte[] MovieSound(DataSet ds)
        {
            DataRow r = Row(ds);
            string guid = Str(r, "GUID");
            bool video = !Str(r, "MediaType", "MediaVideo").ToUpperInvariant().Contains("SOUND");
            string cols = video ? "MediaVideo AS B, MediaVideoFilename AS F" : "MediaSound AS B, MediaSoundFilename AS F";
            string lang = Str(r, "Language", "en-us");
            DataTable t = Db.Query("SELECT " + cols + " FROM MyGeoTrex_Trex_Main_Descriptions WHERE TrexMainGUID = @g COLLATE NOCASE AND Active = 1 ORDER BY Language = @l DESC", "@g", guid, "@l", lang);
            if (t.Rows.Count == 0)
                t = Db.Query("SELECT " + cols + " FROM MyGeoTrex_Trex_Main_Items_Descriptions WHERE TrexMainItemsGUID = @g COLLATE NOCASE AND Active = 1 ORDER BY Language = @l DESC", "@g", guid, "@l", lang);
            foreach (DataRow row in t.Rows)
            {
                if (row["B"] is byte[] && ((byte[])row["B"]).Length > 0) return (byte[])row["B"];
                byte[] b = MediaFile(row["F"]);
                if (b != null) return b;
            }
            return new byte[0];
        }
    }
}
