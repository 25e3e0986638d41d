// Stand-in for the app's backend: the SOAP web service that both client proxies call (one URL, one namespace).
using System;
using System.Data;
using System.Web.Services;

namespace EvveNix.Server
{
    [WebService(Namespace = "http://evvenix.local/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.None)]
    public class Service : WebService
    {
        [WebMethod]
        public DataSet GetLogin(DataSet ds) { return Logic.Guard(ds, Logic.GetLogin); }

        [WebMethod]
        public DataSet MyGeoTrexGetFavorites(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexGetFavorites); }

        [WebMethod]
        public DataSet MyGeoTrexUpdateFavorites(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexUpdateFavorites); }

        [WebMethod]
        public DataSet MyGeoTrexGetBaseCodes(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexGetBaseCodes); }

        [WebMethod]
        public DataSet CreateAccount(DataSet ds) { return Logic.Guard(ds, Logic.CreateAccount); }

        [WebMethod]
        public DataSet ValidateUser(DataSet ds) { return Logic.Guard(ds, Logic.ValidateUser); }

        [WebMethod]
        public DataSet MyGeoTrexGetTrexItem(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexGetTrexItem); }

        [WebMethod]
        public DataSet GetMyGeoTrex(DataSet ds) { return Logic.Guard(ds, Logic.GetMyGeoTrex); }

        [WebMethod]
        public DataSet MyGeoTrexGetTrexComplete(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexGetTrexComplete); }

        [WebMethod]
        public DataSet MyGeoTrexGetTrex(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexGetTrex); }

        [WebMethod]
        public DataSet MyGeoTrexGetTrexCodes(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexGetTrexCodes); }

        [WebMethod]
        public DataSet MyGeoTrexCreateGeoTrexpedition(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexCreateGeoTrexpedition); }

        [WebMethod]
        public DataSet GetMyGeoTrexMainBase(DataSet ds) { return Logic.Guard(ds, Logic.GetMyGeoTrexMainBase); }

        [WebMethod]
        public DataSet GetMyGeoTrexMain(DataSet ds) { return Logic.Guard(ds, Logic.GetMyGeoTrexMain); }

        [WebMethod]
        public DataSet MyGeoTrexGetEvents(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexGetEvents); }

        [WebMethod]
        public DataSet MyGeoTrexGetTrexTypes(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexGetTrexTypes); }

        [WebMethod]
        public DataSet MyGeoTrexCloseBy(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexCloseBy); }

        [WebMethod]
        public DataSet MyGeoTrexGetTrexMedia(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexGetTrexMedia); }

        [WebMethod]
        public DataSet MyGeoTrexGetMyGeoTrexByUser(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexGetMyGeoTrexByUser); }

        [WebMethod]
        public DataSet MyGeoTrexGetTrexInProximity(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexGetTrexInProximity); }

        [WebMethod]
        public DataSet MyGeoTrexUpdateStats(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexUpdateStats); }

        [WebMethod]
        public DataSet MyGeoTrexGetThumbNails(DataSet ds) { return Logic.Guard(ds, Logic.MyGeoTrexGetThumbNails); }

        [WebMethod]
        public DataSet GetUserList(DataSet ds) { return Logic.Guard(ds, Logic.GetUserList); }


        [WebMethod]
        public DataSet EvveNixGetTrexInProximity(DataSet ds) { return Logic.Guard(ds, Logic.EvveNixGetTrexInProximity); }

        [WebMethod]
        public DataSet EvveNixGetThumbNails(DataSet ds) { return Logic.Guard(ds, Logic.EvveNixGetThumbNails); }

        [WebMethod]
        public DataSet EvveNixGetUserRatings(DataSet ds) { return Logic.Guard(ds, Logic.EvveNixGetUserRatings); }

        [WebMethod]
        public DataSet EvveNixGetTrexMedia(DataSet ds) { return Logic.Guard(ds, Logic.EvveNixGetTrexMedia); }

        [WebMethod]
        public DataSet EvveNixUpdateStats(DataSet ds) { return Logic.Guard(ds, Logic.EvveNixUpdateStats); }

        [WebMethod]
        public bool MyGeoTrexDeleteTrex(DataSet ds) { try { return Logic.MyGeoTrexDeleteTrex(ds); } catch (Exception e) { Logic.Log(e); return false; } }

        [WebMethod]
        public byte[] MyGeoTrexGetTrexMovieSound(DataSet ds) { try { return Logic.MovieSound(ds); } catch (Exception e) { Logic.Log(e); return new byte[0]; } }

        [WebMethod]
        public byte[] EvveNixGetTrexMovieSound(DataSet ds) { try { return Logic.MovieSound(ds); } catch (Exception e) { Logic.Log(e); return new byte[0]; } }
    }
}
