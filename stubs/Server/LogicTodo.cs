// Stand-in for the app's backend: what each web method does, against the server database.
using System;
using System.Data;

namespace EvveNix.Server
{
    public static partial class Logic
    {
        public static DataSet GetLogin(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexGetFavorites(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexUpdateFavorites(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexGetBaseCodes(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet CreateAccount(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet ValidateUser(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexGetTrexItem(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet GetMyGeoTrex(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexGetTrexComplete(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexGetTrex(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexGetTrexCodes(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexCreateGeoTrexpedition(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet GetMyGeoTrexMainBase(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet GetMyGeoTrexMain(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexGetEvents(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexGetTrexTypes(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexCloseBy(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexGetTrexMedia(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexGetMyGeoTrexByUser(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexGetTrexInProximity(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexUpdateStats(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet MyGeoTrexGetThumbNails(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet GetUserList(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet EvveNixGetTrexTypes(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet EvveNixGetTrexInProximity(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet EvveNixGetThumbNails(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet EvveNixGetUserRatings(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet EvveNixGetTrexMedia(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static DataSet EvveNixUpdateStats(DataSet ds) { return Error("MyGeoTrex", "not yet"); }
        public static bool MyGeoTrexDeleteTrex(DataSet ds) { return false; }
        public static byte[] MovieSound(DataSet ds) { return new byte[0]; }
    }
}
