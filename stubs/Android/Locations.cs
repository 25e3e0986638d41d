// Stand-in for Android: Android.Locations (fixes typed on the device go to the registered listeners).
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
    public enum Availability { }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>Distance in metres on the WGS84 ellipsoid (Vincenty's inverse formula).</summary>
        public static void DistanceBetween(double startLatitude, double startLongitude, double endLatitude, double endLongitude, float[] results)
        {
            if (results == null || results.Length < 1) throw new ArgumentException("a results array with room for the distance is needed");
            const double a = 6378137.0, f = 1 / 298.257223563, b = a * (1 - f);
            double L = ToRad(endLongitude - startLongitude);
            double U1 = Math.Atan((1 - f) * Math.Tan(ToRad(startLatitude)));
            double U2 = Math.Atan((1 - f) * Math.Tan(ToRad(endLatitude)));
            double sinU1 = Math.Sin(U1), cosU1 = Math.Cos(U1), sinU2 = Math.Sin(U2), cosU2 = Math.Cos(U2);
            double lambda = L, sinSigma = 0, cosSigma = 1, sigma = 0, cosSqAlpha = 1, cos2SigmaM = 0;
            for (int i = 0; i < 100; i++)
            {
                double sinLambda = Math.Sin(lambda), cosLambda = Math.Cos(lambda);
                double t1 = cosU2 * sinLambda, t2 = cosU1 * sinU2 - sinU1 * cosU2 * cosLambda;
                sinSigma = Math.Sqrt(t1 * t1 + t2 * t2);
                if (sinSigma == 0) break;
                cosSigma = sinU1 * sinU2 + cosU1 * cosU2 * cosLambda;
                sigma = Math.Atan2(sinSigma, cosSigma);
                double sinAlpha = cosU1 * cosU2 * sinLambda / sinSigma;
                cosSqAlpha = 1 - sinAlpha * sinAlpha;
                cos2SigmaM = cosSqAlpha == 0 ? 0 : cosSigma - 2 * sinU1 * sinU2 / cosSqAlpha;
                double C = f / 16 * cosSqAlpha * (4 + f * (4 - 3 * cosSqAlpha));
                double prev = lambda;
                lambda = L + (1 - C) * f * sinAlpha * (sigma + C * sinSigma * (cos2SigmaM + C * cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)));
                if (Math.Abs(lambda - prev) < 1e-12) break;
            }
            double uSq = cosSqAlpha * (a * a - b * b) / (b * b);
            double A = 1 + uSq / 16384 * (4096 + uSq * (-768 + uSq * (320 - 175 * uSq)));
            double B = uSq / 1024 * (256 + uSq * (-128 + uSq * (74 - 47 * uSq)));
            double deltaSigma = B * sinSigma * (cos2SigmaM + B / 4 * (cosSigma * (-1 + 2 * cos2SigmaM * cos2SigmaM)
                                - B / 6 * cos2SigmaM * (-3 + 4 * sinSigma * sinSigma) * (-3 + 4 * cos2SigmaM * cos2SigmaM)));
            // Only results[0] is filled; Android also stores the initial bearing in results[1] and
            // the final bearing in results[2] when the array has room for them.
            results[0] = (float)(b * A * (sigma - deltaSigma));
        }

        private static double ToRad(double d) => d * Math.PI / 180;
    }

    /// <summary>Hands the device's GPS fixes to the listeners that asked for them.</summary>
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        internal static readonly LocationManager Instance = new LocationManager();
        private readonly List<ILocationListener> listeners = new List<ILocationListener>();

        private LocationManager() { }

        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            // Provider, minTime and minDistance are ignored and each fix goes to every listener,
            // while Android uses them to pick the source and space out updates; a null listener is
            // skipped here, where Android throws.
            lock (listeners) if (listener != null && !listeners.Contains(listener)) listeners.Add(listener);
        }

        public void RemoveUpdates(ILocationListener listener) { lock (listeners) listeners.Remove(listener); }

        /// <summary>A fix from the device: every listener gets it, on the UI loop.</summary>
        internal int Deliver(double latitude, double longitude)
        {
            var fix = new Location(GpsProvider) { Latitude = latitude, Longitude = longitude };
            ILocationListener[] now;
            lock (listeners) now = listeners.ToArray();
            foreach (var l in now) UiLoop.Guarded(() => l.OnLocationChanged(fix));
            return now.Length;
        }
    }
}
